/*
 * Binds a ProjectSiteTaskServicesViewModel that receives only the projectSiteTaskId given to the
 * page; BasePage adds the footer.
 */
using BelvaRo.MvvM.ViewModels.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteTaskServicesPage : BasePage
    {
        public ProjectSiteTaskServicesPage(string taskName, int projectSiteTaskId)
        {
            InitializeComponent();
            Bind(new ProjectSiteTaskServicesViewModel(projectSiteTaskId));
        }
    }
}
