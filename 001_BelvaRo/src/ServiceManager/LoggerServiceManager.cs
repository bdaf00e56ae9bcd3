/*
 * Sends either an exception or a LogInfo record to LoggerService and returns its boolean reply. A
 * failure while logging is itself written to debug output and rethrown, not hidden.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using BelvaRo.MvvM.Models;
using BelvaRo.SAL;

namespace BelvaRo.ServiceManager
{
    public class LoggerServiceManager 
    {
        /// <summary>
        /// Because this rethrows, calling it from inside another catch block can raise a new
        /// exception there. Such a caller needs its own handling.
        /// </summary>
        public static async Task<bool> Log(Exception ex)
        {
            try
            {
                return await LoggerService.Log(ex);
            }
            catch (Exception exp)
            {
                Debug.WriteLine("Error in ServiceManager. Log (Exception ex) Function:\n" + exp);
                throw;
            }
        }
        /// <summary>
        /// Overload for structured entries; it behaves the same as the exception overload apart
        /// from its argument.
        /// </summary>
        public static async Task<bool> Log(LogInfo logInfo)
        {
            try
            {
                return await LoggerService.Log(logInfo);
            }
            catch (Exception exp)
            {
                Debug.WriteLine("Error in ServiceManager. Log (logInfo logInfo) Function:\n" + exp);
                throw;
            }
        }
    }
}
