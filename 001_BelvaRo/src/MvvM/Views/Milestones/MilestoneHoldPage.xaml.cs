/*
 * Writes the milestone name straight into its label and binds a MilestoneHoldViewModel. A null or
 * empty woMilestoneId becomes null; any other text must parse as an int, or int.Parse throws.
 */
using BelvaRo.MvvM.ViewModels.Milestones;

namespace BelvaRo.MvvM.Views.Milestones
{
    public partial class MilestoneHoldPage : BasePage
    {
        public MilestoneHoldPage(string milestoneName, string woMilestoneId, int? projectSiteTaskMilestoneId = null)
        {
            InitializeComponent();
            MilestoneName.Text = milestoneName;
            Bind(new MilestoneHoldViewModel(string.IsNullOrEmpty(woMilestoneId) ? (int?)null : int.Parse(woMilestoneId), projectSiteTaskMilestoneId));
        }
    }
}
