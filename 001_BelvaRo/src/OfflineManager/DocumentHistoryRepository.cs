using BelvaRo.DL.SQLite;
using BelvaRo.MvvM.Models.Document;

namespace BelvaRo.OfflineManager
{
    /// <summary>
    /// Offline store of the SR_Document_History_Entity table.
    /// </summary>
    public class DocumentHistoryRepository : SQLiteTableOperation<SR_Document_History_Entity>
    {
    }
}
