using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.Milestones
{
    public partial class MilestoneHoldInfoPage : BasePage
    {
        public MilestoneHoldInfoPage(MilestoneHoldModel holdReason)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
