/*
 * Binds a new SearchProjectSiteViewModel; the page takes no arguments, so each instance starts a
 * fresh search.
 */
using BelvaRo.MvvM.ViewModels.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class SearchProjectSites : BasePage
    {
        public SearchProjectSites()
        {
            InitializeComponent();
            Bind(new SearchProjectSiteViewModel());
        }
    }
}
