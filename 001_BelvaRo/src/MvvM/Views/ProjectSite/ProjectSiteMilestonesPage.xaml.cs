/*
 * Hands the project site to ProjectSiteMilestonesViewModel through its static
 * Current_ProjectSiteStatic, set before the view model is built. The next page of this kind
 * replaces that value.
 */
using BelvaRo.MvvM.Models.ProjectSite;
using BelvaRo.MvvM.ViewModels.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteMilestonesPage : BasePage
    {
        public ProjectSiteMilestonesPage(ProjectSiteModel projectSite)
        {
            InitializeComponent();
            ProjectSiteMilestonesViewModel.Current_ProjectSiteStatic = projectSite;
            Bind(new ProjectSiteMilestonesViewModel());
        }
    }
}
