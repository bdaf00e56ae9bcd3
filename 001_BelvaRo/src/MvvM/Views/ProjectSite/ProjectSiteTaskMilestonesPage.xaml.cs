/*
 * Binds a ProjectSiteTaskMilestonesViewModel that receives only the projectSiteTaskId given to the
 * page; BasePage adds the footer.
 */
using BelvaRo.MvvM.ViewModels.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteTaskMilestonesPage : BasePage
    {
        public ProjectSiteTaskMilestonesPage(string taskName, int projectSiteTaskId)
        {
            InitializeComponent();
            Bind(new ProjectSiteTaskMilestonesViewModel(projectSiteTaskId));
        }
    }
}
