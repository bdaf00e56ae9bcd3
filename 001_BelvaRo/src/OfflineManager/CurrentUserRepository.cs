using BelvaRo.DL.SQLite;
using BelvaRo.DL.SQLite.Tables;

namespace BelvaRo.OfflineManager
{
    /// <summary>
    /// Offline store of the User table.
    /// </summary>
    public class CurrentUserRepository : SQLiteTableOperation<User>
    {
    }
}
