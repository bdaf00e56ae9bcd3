/*
 * Holds one transaction history entry: the action references, login, status, line count, type and
 * log text. ISISCreationDate2 reformats a stored timestamp for display.
 */
using BelvaRo.Configuration;
using System;

namespace BelvaRo.MvvM.Models.SRM
{
    public class ReceiveTransactionHistory
    {
        public string ACTION_REF { get; set; }
        public string SRM_ACTION_ID { get; set; }
        public string Login_Name { get; set; }
        private string _ISISCreationDate;
        public string ISISCreationDate2
        {
            get
            {
                if(string.IsNullOrEmpty(_ISISCreationDate))
                {
                    return "";
                }
                else
                {
                    // The stored text must match "yyyy-MM-dd HH:mm:ss" exactly, or ParseExact
                    // throws on read; the null provider means the current culture is used. The
                    // output is DeviceDateFormat plus a 12-hour time, so a stored 14:05:00 shows
                    // as 02:05 PM.
                    return DateTime.ParseExact(_ISISCreationDate, "yyyy-MM-dd HH:mm:ss", null).ToString(AppConfiguration.DeviceDateFormat + " hh:mm tt");
                }
            }
            set { _ISISCreationDate = value; }
        }
        public string SRM_ACTION_STATUS_NAME { get; set; }
        public string ACTION_ID { get; set; }
        public string LinesCount { get; set; }
        public string SrmType { get; set; }
        public string LOG_DESC { get; set; }
        public string LogIndcation { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
