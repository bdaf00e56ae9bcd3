using SQLite;
using System;

namespace BelvaRo.DL.SQLite.Tables
{
    /// <summary>
    /// Logger.
    /// </summary>
    public class Logger
    {

        /// <summary>
        /// Gets or sets the logger I.
        /// </summary>
        /// <value>The logger I.</value>
        [PrimaryKey, AutoIncrement]
        public int LoggerID { get; set; }
        /// <summary>
        /// Gets or sets the user I.
        /// </summary>
        /// <value>The user I.</value>
        public int UserID { get; set; }
        /// <summary>
        /// Gets or sets the device info.
        /// </summary>
        /// <value>The device info.</value>
        public string DeviceInfo { get; set; }
        /// <summary>
        /// Gets or sets the exception message.
        /// </summary>
        /// <value>The exception message.</value>
        public string ExceptionMessage { get; set; }
        /// <summary>
        /// Gets or sets the stack trace.
        /// </summary>
        /// <value>The stack trace.</value>
        public string StackTrace { get; set; }
        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        public DateTime Date { get; set; }

    }
}
