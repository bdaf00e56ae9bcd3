using System;
using System.Threading.Tasks;
using BelvaRo.Authentication;
using BelvaRo.Configuration;
using BelvaRo.DL.SQLite;
using BelvaRo.DL.SQLite.Tables;

namespace BelvaRo.OfflineManager
{
    /// <summary>
    /// Offline store of the exceptions that could not be sent to the server.
    /// </summary>
    public class LoggerRepository : SQLiteTableOperation<Logger>
    {
        public Task<int> LogOfflineAsync(Exception ex)
        {
            return insertDataAsync(new Logger
            {
                UserID = CurrentUser.UserId,
                DeviceInfo = AppConfiguration.DeviceInfo,
                ExceptionMessage = ex.Message,
                StackTrace = ex.StackTrace,
                Date = DateTime.Now
            });
        }
    }
}
