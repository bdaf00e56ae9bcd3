/*
 * Opens the reason-code page in one of two forms, each binding an AddReasonCodeViewModel that
 * receives every argument in the same order. The seven-argument form carries the work-order
 * milestone, the pwoId and an AcceptContingencyModel.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.ReasonCode;

namespace BelvaRo.MvvM.Views.ReasonCode
{
    public partial class AddReasonCodePage : BasePage
    {
        public AddReasonCodePage(string reasonPageTitle, string reasonType, string woMilestoneId, string pwoId, string currentValue, string milestoneName, AcceptContingencyModel contingency)
        {
            InitializeComponent();
            Bind(new AddReasonCodeViewModel(reasonPageTitle, reasonType, woMilestoneId, pwoId, currentValue, milestoneName, contingency));
        }

        /// <summary>
        /// The six-argument form is for a project site task milestone and passes the milestone type
        /// and criteria. All six parameters are strings, so the caller's argument order alone sets
        /// their meaning.
        /// </summary>
        public AddReasonCodePage(string reasonPageTitle, string reasonType, string projectSiteTaskMilestoneId, string currentValue, string milestoneType, string milestoneCriteria)
        {
            InitializeComponent();
            Bind(new AddReasonCodeViewModel(reasonPageTitle, reasonType, projectSiteTaskMilestoneId, currentValue, milestoneType, milestoneCriteria));
        }
    }
}
