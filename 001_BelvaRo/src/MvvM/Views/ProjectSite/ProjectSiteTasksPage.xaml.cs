/*
 * Binds a ProjectSiteTasksViewModel that receives the projectSiteId and masterMissionId given to
 * the page; BasePage adds the footer and lifecycle.
 */
using BelvaRo.MvvM.ViewModels.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteTasksPage : BasePage
    {
        public ProjectSiteTasksPage(int projectSiteId, string projectSiteRef, int masterMissionId)
        {
            InitializeComponent();
            Bind(new ProjectSiteTasksViewModel(projectSiteId, masterMissionId));
        }
    }
}
