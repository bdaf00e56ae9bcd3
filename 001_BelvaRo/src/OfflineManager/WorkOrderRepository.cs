using BelvaRo.DL.SQLite;
using BelvaRo.MvvM.Models;

namespace BelvaRo.OfflineManager
{
    /// <summary>
    /// Offline store of the WorkOrderModel table.
    /// </summary>
    public class WorkOrderRepository : SQLiteTableOperation<WorkOrderModel>
    {
    }
}
