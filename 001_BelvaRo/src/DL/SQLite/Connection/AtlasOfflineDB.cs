/*
 * Holds one SQLite connection for the process, obtained from the platform's ISQLite service when
 * the singleton is first built, and makes sure the local tables exist on it. Callers reach the
 * connection through getInstance().getDatabase(). AddTables and DropTables cover the same eight
 * table types in the same order.
 */
using BelvaRo.DependencyServices.LocalDB;
using BelvaRo.DL.SQLite.Tables;
using Xamarin.Forms;
using SQLite;

using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.ProjectSite;

using BelvaRo.MvvM.Models.AdditionalItems;
using BelvaRo.MvvM.Models.Document;

namespace BelvaRo.DL.SQLite.Connection
{
    /// <summary>
    /// Atlas offline DB.
    /// </summary>
    public class AtlasOfflineDB
    {
        private static SQLiteConnection database;
        private static AtlasOfflineDB _instance;
        /// <summary>
        /// Lazily creates the instance on first call and returns that same instance on every later
        /// call; the private constructor makes this the only way to get one.
        /// </summary>
        public static AtlasOfflineDB getInstance()
        {
            if (_instance == null)
            {
                _instance = new AtlasOfflineDB();
            }
            return _instance;
        }
        private AtlasOfflineDB()
        {
            database = DependencyService.Get<ISQLite>().GetConnection();
            AddTables();
        }

        public SQLiteConnection getDatabase()
        {
            return database;
        }
        /// <summary>
        /// CreateTable creates a table only if it is missing, so running this against an existing
        /// database keeps the rows already stored.
        /// </summary>
        public void AddTables()
        {
            database.CreateTable<User>();
            database.CreateTable<ProfileSetting>();
            database.CreateTable<WorkOrderModel>();
            database.CreateTable<DocumentDwonloadTable>();
            database.CreateTable<ProjectSiteModel>();
            database.CreateTable<SearchAdditionalItems>();
            database.CreateTable<SR_Document_History_Entity>();
            database.CreateTable<Logger>();


        }
        /// <summary>
        /// Removes all eight tables and their rows but leaves the connection open; AddTables must
        /// run again before any table is used.
        /// </summary>
        public void DropTables()
        {

            database.DropTable<User>();
            database.DropTable<ProfileSetting>();
            database.DropTable<WorkOrderModel>();
            database.DropTable<DocumentDwonloadTable>();
            database.DropTable<ProjectSiteModel>();
            database.DropTable<SearchAdditionalItems>();
            database.DropTable<SR_Document_History_Entity>();
            database.DropTable<Logger>();

        }

    }
}
