using SQLite;
using System;

namespace BelvaRo.DL.SQLite.Tables
{
    /// <summary>
    /// Profile setting.
    /// </summary>
    public class ProfileSetting
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the web API link.
        /// </summary>
        /// <value>The web API link.</value>
        public string WebApiLink { get; set; }
        /// <summary>
        /// Gets or sets the size of the max upload document.
        /// </summary>
        /// <value>The size of the max upload document.</value>
        public double MaxUploadDocumentSize { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public int Version { get; set; }
    }
}
