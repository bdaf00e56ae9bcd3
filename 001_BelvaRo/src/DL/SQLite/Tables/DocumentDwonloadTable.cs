using SQLite;

namespace BelvaRo.DL.SQLite.Tables
{
    /// <summary>
    /// Document dwonload table.
    /// </summary>
    public class DocumentDwonloadTable
    {
        /// <summary>
        /// Gets or sets the document dwonload I.
        /// </summary>
        /// <value>The document dwonload I.</value>
        [PrimaryKey, AutoIncrement]
        public int DocumentDwonloadID { get; set; }
       
        /// <summary>
        /// Gets or sets the SR_ document I.
        /// </summary>
        /// <value>The SR_ document I.</value>
        public int SR_Document_Id { get; set; }
        /// <summary>
        /// Gets or sets the SR_ document version I.
        /// </summary>
        /// <value>The SR_ document version I.</value>
        public int SR_Document_Version_ID { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public int version { get; set; }
        /// <summary>
        /// Gets or sets the name of the document.
        /// </summary>
        /// <value>The name of the document.</value>
        public string Document_Name { get; set; }
        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath { get; set; }
        /// <summary>
        /// Gets or sets the size of the file.
        /// </summary>
        /// <value>The size of the file.</value>
        public double FileSize { get; set; }
        /// <summary>
        /// Links this downloaded file to an offline attachment record.
        /// </summary>
        public int AttachmentOfflineID { get; set; }
    }
}
