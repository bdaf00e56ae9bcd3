using BelvaRo.DL.SQLite;
using BelvaRo.MvvM.Models.ProjectSite;

namespace BelvaRo.OfflineManager
{
    /// <summary>
    /// Offline store of the ProjectSiteModel table.
    /// </summary>
    public class ProjectSiteRepository : SQLiteTableOperation<ProjectSiteModel>
    {
    }
}
