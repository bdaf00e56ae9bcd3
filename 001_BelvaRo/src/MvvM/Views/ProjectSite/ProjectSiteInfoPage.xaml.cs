/*
 * Binds a ProjectSiteInfoViewModel for the projectSiteId given to the page; BasePage adds the
 * footer and lifecycle.
 */
using BelvaRo.MvvM.ViewModels.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteInfoPage : BasePage
    {
        public ProjectSiteInfoPage(int projectSiteId)
        {
            InitializeComponent();
            Bind(new ProjectSiteInfoViewModel(projectSiteId));
        }
    }
}
