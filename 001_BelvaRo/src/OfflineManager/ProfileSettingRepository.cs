using BelvaRo.DL.SQLite;
using BelvaRo.DL.SQLite.Tables;

namespace BelvaRo.OfflineManager
{
    /// <summary>
    /// Offline store of the ProfileSetting table.
    /// </summary>
    public class ProfileSettingRepository : SQLiteTableOperation<ProfileSetting>
    {
    }
}
