/*
 * Binds a ProjectSiteListViewModel built from the search model passed in; BasePage adds the footer
 * and lifecycle forwarding.
 */
using BelvaRo.MvvM.Models.ProjectSite;
using BelvaRo.MvvM.ViewModels.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteListPage : BasePage
    {
        public ProjectSiteListPage(ProjectSiteSearchModel search)
        {
            InitializeComponent();
            Bind(new ProjectSiteListViewModel(search));
        }
    }
}
