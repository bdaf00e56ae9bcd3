/*
 * Binds a MilestoneHoldReasonInfoViewModel for the hold reason passed in; BasePage adds the footer
 * and lifecycle forwarding.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.Milestones;

namespace BelvaRo.MvvM.Views.Milestones
{
    public partial class MilestoneHoldInfoPage : BasePage
    {
        public MilestoneHoldInfoPage(MilestoneHoldModel holdReason)
        {
            InitializeComponent();
            Bind(new MilestoneHoldReasonInfoViewModel(holdReason));
        }
    }
}
