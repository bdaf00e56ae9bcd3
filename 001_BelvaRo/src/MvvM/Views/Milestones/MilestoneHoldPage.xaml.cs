namespace BelvaRo.MvvM.Views.Milestones
{
    public partial class MilestoneHoldPage : BasePage
    {
        public MilestoneHoldPage(string milestoneName, string woMilestoneId, int? projectSiteTaskMilestoneId = null)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
