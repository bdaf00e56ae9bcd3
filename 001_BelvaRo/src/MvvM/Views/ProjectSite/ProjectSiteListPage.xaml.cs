using BelvaRo.MvvM.Models.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteListPage : BasePage
    {
        public ProjectSiteListPage(ProjectSiteSearchModel search)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
