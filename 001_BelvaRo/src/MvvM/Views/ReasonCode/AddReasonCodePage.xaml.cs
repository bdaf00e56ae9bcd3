using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.ReasonCode
{
    public partial class AddReasonCodePage : BasePage
    {
        public AddReasonCodePage(string reasonPageTitle, string reasonType, string woMilestoneId, string pwoId, string currentValue, string milestoneName, AcceptContingencyModel contingency)
        {
            InitializeComponent();
            Bind(null);
        }

        public AddReasonCodePage(string reasonPageTitle, string reasonType, string projectSiteTaskMilestoneId, string currentValue, string milestoneType, string milestoneCriteria)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
