using BelvaRo.DL.SQLite;
using BelvaRo.DL.SQLite.Tables;

namespace BelvaRo.OfflineManager
{
    /// <summary>
    /// Offline store of the DocumentDwonloadTable table.
    /// </summary>
    public class DocumentDwonloadTableRepository : SQLiteTableOperation<DocumentDwonloadTable>
    {
    }
}
