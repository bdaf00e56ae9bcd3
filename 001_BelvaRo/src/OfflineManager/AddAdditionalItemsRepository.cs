using BelvaRo.DL.SQLite;
using BelvaRo.MvvM.Models.AdditionalItems;

namespace BelvaRo.OfflineManager
{
    /// <summary>
    /// Offline store of the SearchAdditionalItems table.
    /// </summary>
    public class AddAdditionalItemsRepository : SQLiteTableOperation<SearchAdditionalItems>
    {
    }
}
