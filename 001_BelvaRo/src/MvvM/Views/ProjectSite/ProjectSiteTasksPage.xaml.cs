namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteTasksPage : BasePage
    {
        public ProjectSiteTasksPage(int projectSiteId, string projectSiteRef, int masterMissionId)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
