/*
 * Holds one error log record: the user ID, device text, exception message, stack trace and
 * timestamp.
 */
using System;

namespace BelvaRo.MvvM.Models
{
    public class LogInfo
    {
        public int UserID { get; set; }
        public string DeviceInfo { get; set; }
        public string ExceptionMessage { get; set; }
        public string StackTrace { get; set; }
        public DateTime Date { get; set; }
    }
}
