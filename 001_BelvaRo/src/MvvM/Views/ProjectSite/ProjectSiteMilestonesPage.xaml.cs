using BelvaRo.MvvM.Models.ProjectSite;

namespace BelvaRo.MvvM.Views.ProjectSite
{
    public partial class ProjectSiteMilestonesPage : BasePage
    {
        public ProjectSiteMilestonesPage(ProjectSiteModel projectSite)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
