/*
 * Data shapes for work-order documents: download requests and results, version history, documents
 * sent to subcontractors, and placeholder rows stored in local SQLite tables. Several classes keep
 * raw date strings in backing fields and pass them through DeviceInfo.ConvertToShortDate on each
 * read, returning an empty string when no date is set. Members marked SQLite.Ignore are derived
 * for display and are not stored as columns. DocumentPlaceholderModel turns its approval status id
 * into a name, a translation key and a colour, so all three follow the id.
 */
using System;
using BelvaRo.Enums;

namespace BelvaRo.MvvM.Models.Document
{
    /// <summary>
    /// Identifies one version of one document to fetch; FileSize is a double, the same type that
    /// ByteFormatter.FormatBytes receives elsewhere in this file.
    /// </summary>
    public class DocumentDownloadInfo
    {
        public string PWO_Ref { get; set; }
        public int NotifyNum { get; set; }
        public int SR_Document_Id { get; set; }
        public int SR_Document_Version_ID { get; set; }
        public int version { get; set; }
        public string Document_Name { get; set; }
        public double FileSize { get; set; }
    }

    /// <summary>
    /// One history entry per action on a document version, stored locally with an auto-incremented
    /// Id.
    /// </summary>
    public class SR_Document_History_Entity
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public int SR_Document_Id { get; set; }
        public string Action { get; set; }

        string _Action_Date_View, _Action_Date;
        /// <summary>
        /// Each read is recomputed from Action_Date, so the short date follows whatever raw date is
        /// set; a null or empty Action_Date gives an empty string.
        /// </summary>
        public string Action_Date_View
        {
            get
            {
                return string.IsNullOrEmpty(Action_Date) ? "" : BelvaRo.DependencyServices.DeviceInfo.DeviceInfo.ConvertToShortDate(Action_Date);
            }
            set
            {
                _Action_Date_View = value;
            }
        }

        public string Action_Date
        {
            get { return _Action_Date; }
            set { _Action_Date = value; }
        }

        public int SR_Document_Version_Id { get; set; }

        public string Action_By_Name { get; set; }

        public string SR_Document_Approval_Status_Name { get; set; }

        public int Version { get; set; }

        public string ExceptionMessage { get; set; }
    }

    /// <summary>
    /// Request body for sending a document to a subcontractor; the document and work order ids are
    /// strings, while country and branch are ints.
    /// </summary>
    public class SendDocumentToSubcoDTO
    {
        public string WOID { get; set; }
        public string loginId { get; set; }
        public int CountryId { get; set; }
        public int BranchId { get; set; }
        public string DocumentId { get; set; }
        public string Document_Name { get; set; }
        public string Document_Ref { get; set; }
        public string Document_Path { get; set; }
        public string Document_Version { get; set; }
        public string Document_Edition { get; set; }
        public bool IsLink { get; set; }
    }

    /// <summary>
    /// Holds a file's full bytes in memory next to its name and path.
    /// </summary>
    public class DocumentFile
    {
        public int PWO_ID { get; set; }
        public string FileName { get; set; }
        public string FullFilePath { get; set; }
        public byte[] FileBytes { get; set; }
    }

    /// <summary>
    /// Download result that carries the document bytes, path and name, plus a message field.
    /// </summary>
    public class DownloadDocumentObj
    {
        public string exceptipon_message { get; set; }
        public string document_path { get; set; }
        public string file_name { get; set; }
        public byte[] document_stream { get; set; }
    }

    public class DocTypes
    {
        public string type { get; set; }
        public string Count { get; set; }
        /// <summary>
        /// Builds a label such as "Plans", a run of spaces and then "(3)" when type is "Plans" and
        /// Count is "3"; a null part becomes empty text in the concatenation.
        /// </summary>
        public string DocTypeCount
        {
            get { return type + "         (" + Count + ")"; }
        }
    }

    /// <summary>
    /// Local SQLite row for one document version; ID is assigned on insert, and the display helpers
    /// are kept out of the table.
    /// </summary>
    public class DocumentInfo
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }
        public int ROWNUMBER { get; set; }
        public int SR_Document_Version_ID { get; set; }
        public int SR_Document_Id { get; set; }
        public int SR_Uploader_ID { get; set; }
        public int Group_Id { get; set; }

        string _Update_Date, _Doc_Upload_Date, _Send_Date;
        /// <summary>
        /// Stores the raw value and converts it on each read; null or empty gives an empty string,
        /// so a stored "" and an unset date look the same.
        /// </summary>
        public string Update_Date
        {
            get
            {
                return string.IsNullOrEmpty(_Update_Date) ? "" : BelvaRo.DependencyServices.DeviceInfo.DeviceInfo.ConvertToShortDate(_Update_Date);
            }
            set { _Update_Date = value; }
        }
        public string Doc_Upload_Date
        {
            get
            {
                return string.IsNullOrEmpty(_Doc_Upload_Date) ? "" : BelvaRo.DependencyServices.DeviceInfo.DeviceInfo.ConvertToShortDate(_Doc_Upload_Date);
            }
            set { _Doc_Upload_Date = value; }
        }

        public int Version { get; set; }
        public int Edition { get; set; }
        public double FileSize { get; set; }

        /// <summary>
        /// Not a column; FileSize is formatted through ByteFormatter on every read.
        /// </summary>
        [SQLite.Ignore]
        public string FileSizeDisplay { get { return BelvaRo.Helpers.ByteFormatter.FormatBytes(FileSize); } }
        public int SR_Document_Approval_Status_Id { get; set; }
        public string SR_Document_Approval_Status_Comment { get; set; }
        public bool Is_Direct_From_Subco { get; set; }
        public bool Is_Submitted_By_Subco { get; set; }
        public bool Is_Link { get; set; }
        public string File_Name { get; set; }
        public string Document_Path { get; set; }
        public string Description { get; set; }
        public bool Is_Downloaded { get; set; }
        public int PWO_ID { get; set; }
        public bool Is_Delete { get; set; }
        public int Last_Update_Id { get; set; }
        /// <summary>
        /// Shows the path only for link documents, so rows that are not links show nothing even
        /// when Document_Path is set.
        /// </summary>
        [SQLite.Ignore]
        public string DocumentLinkDisplay { get { return Is_Link ? Document_Path : ""; } }
        /// <summary>
        /// Zero and positive editions print as numbers; a negative edition, such as -1, prints
        /// "N.A".
        /// </summary>
        [SQLite.Ignore]
        public string EditionDisplay { get { return Edition >= 0 ? Edition.ToString() : "N.A"; } }
        public int Sr_Doc_Subco_Id { get; set; }
        public int Send_By { get; set; }
        /// <summary>
        /// Uses the same raw-string conversion as Update_Date.
        /// </summary>
        public string Send_Date
        {
            get
            {
                return string.IsNullOrEmpty(_Send_Date) ? "" : BelvaRo.DependencyServices.DeviceInfo.DeviceInfo.ConvertToShortDate(_Send_Date);
            }
            set { _Send_Date = value; }
        }
        public int Company_Id { get; set; }
        public string UpoaderName { get; set; }
        public string SenderName { get; set; }
        public string Company_Name { get; set; }
        public bool Enable { get; set; }
        public bool IsSubcoDeliverable { get; set; }
    }

    /// <summary>
    /// Local row for one document slot on a work order; its displayed status comes entirely from
    /// SR_Document_Approval_Status_Id.
    /// </summary>
    public class DocumentPlaceholderModel
    {
        /// <summary>
        /// Backing fields shared by the status id, name and colour properties; the name and colour
        /// getters overwrite their fields on every read.
        /// </summary>
        string _Doc_Status_Color;
        int _SR_Document_Approval_Status_Id;
        string _SR_Document_Approval_Status_Name;

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public int Creator_Id { get; set; }
        public string Doc_Status { get; set; }
        /// <summary>
        /// The colour is chosen from the status id on each read: each of the five Document_status
        /// values has its own hex code, and any other id falls to a default. A value assigned
        /// through the setter is replaced at the next read.
        /// </summary>
        [SQLite.Ignore]
        public string Doc_Status_Color
        {
            get
            {
                if (_SR_Document_Approval_Status_Id == (int)Document_status.Created)
                    _Doc_Status_Color = "#708090";
                else if (_SR_Document_Approval_Status_Id == (int)Document_status.Submitted)
                    _Doc_Status_Color = "#6058D0";
                else if (_SR_Document_Approval_Status_Id == (int)Document_status.Approved)
                    _Doc_Status_Color = "#40B070";
                else if (_SR_Document_Approval_Status_Id == (int)Document_status.Rejected)
                    _Doc_Status_Color = "#9000D0";
                else if (_SR_Document_Approval_Status_Id == (int)Document_status.Released)
                    _Doc_Status_Color = "#FF1090";
                else
                    _Doc_Status_Color = "#208820";
                return _Doc_Status_Color;
            }
            set { _Doc_Status_Color = value; }
        }
        public int Language_Id { get; set; }
        public string Last_Update_Date { get; set; }
        public int Last_Update_Id { get; set; }
        public string Master_Missions_Id { get; set; }
        public string Owner { get; set; }
        public int PWO_ID { get; set; }
        public int SR_Doc_Category_Id { get; set; }
        public int SR_Doc_Def_Id { get; set; }
        public string SR_Doc_Name { get; set; }
        public int SR_Doc_Scope_Id { get; set; }
        public int SR_Document_Id { get; set; }

        public bool Is_Applicable { get; set; }
        public string SR_Document_Ref { get; set; }
        public string SR_Doc_Type_Name { get; set; }
        public string SR_Doc_Category_Name { get; set; }
        public bool Enable { get; set; }
        public bool SubcoAccess { get; set; }
        public bool visible { get; set; }
        public string Site_Id { get; set; }
        public int version { get; set; }
        public int Edition { get; set; }
        public string Document_Path { get; set; }
        public string Document_Name { get; set; }
        public string SR_Document_Approval_Status_Comment { get; set; }
        public int SR_Document_Version_ID { get; set; }
        public bool Is_Link { get; set; }
        /// <summary>
        /// Setting this id is what changes the status name, the translation key and the colour that
        /// the other getters return.
        /// </summary>
        public int SR_Document_Approval_Status_Id
        {
            get { return _SR_Document_Approval_Status_Id; }
            set { _SR_Document_Approval_Status_Id = value; }
        }

        /// <summary>
        /// Maps the id to a fixed English name: the Approved id gives "Approved" and an unknown id
        /// gives "NA". It also writes one colour into the shared field, which Doc_Status_Color
        /// recomputes anyway. As with the colour, a name set through the setter lasts only until
        /// the next read.
        /// </summary>
        public string SR_Document_Approval_Status_Name
        {
            get
            {
                if (_SR_Document_Approval_Status_Id == (int)Document_status.Created)
                {
                    _SR_Document_Approval_Status_Name = "Created";
                    _Doc_Status_Color = "#708090";
                }
                else if (_SR_Document_Approval_Status_Id == (int)Document_status.Submitted)
                {
                    _SR_Document_Approval_Status_Name = "Submitted";
                    _Doc_Status_Color = "#708090";
                }
                else if (_SR_Document_Approval_Status_Id == (int)Document_status.Approved)
                {
                    _SR_Document_Approval_Status_Name = "Approved";
                    _Doc_Status_Color = "#708090";
                }
                else if (_SR_Document_Approval_Status_Id == (int)Document_status.Rejected)
                {
                    _SR_Document_Approval_Status_Name = "Rejected";
                    _Doc_Status_Color = "#708090";
                }

                else if (_SR_Document_Approval_Status_Id == (int)Document_status.Released)
                {
                    _SR_Document_Approval_Status_Name = "Released";
                    _Doc_Status_Color = "#708090";
                }
                else
                {
                    _SR_Document_Approval_Status_Name = "NA";
                    _Doc_Status_Color = "#708090";
                }
                return _SR_Document_Approval_Status_Name;
            }
            set { _SR_Document_Approval_Status_Name = value; }
        }
        /// <summary>
        /// Translates the key "DocumentStatus_" plus the derived name, so the Rejected id looks up
        /// "DocumentStatus_Rejected" and an unknown id looks up "DocumentStatus_NA".
        /// </summary>
        public string SR_Document_Approval_Status_Name_Display
        {
            get
            {
                return BelvaRo.Helpers.TranslationHelper.Translate("DocumentStatus_" + SR_Document_Approval_Status_Name);
            }
        }

        public bool Is_Expected_From_Subco { get; set; }
        public double FileSize { get; set; }
        /// <summary>
        /// Not a column; formatted from FileSize on each read.
        /// </summary>
        [SQLite.Ignore]
        public string FileSizeDisplay { get { return BelvaRo.Helpers.ByteFormatter.FormatBytes(FileSize); } }
        public int Group_Id { get; set; }
        public string ACK_Date { get; set; }
        public int ACK_By { get; set; }
        public string Site_Name { get; set; }
        public string Site_Code { get; set; }
        public bool Is_Edition { get; set; }
        public bool IsSubcoDeliverable { get; set; }
        public int Sr_Doc_Subco_Id { get; set; }

        [SQLite.Ignore]
        public string DocumentLinkDisplay { get { return Is_Link ? Document_Path : ""; } }
        [SQLite.Ignore]
        public string EditionDisplay { get { return Edition >= 0 ? Edition.ToString() : "N.A"; } }

        public string Language_Name { get; set; }
        /// <summary>
        /// DocumentInfo keeps Is_Submitted_By_Subco as a bool, but this class holds it as an int.
        /// </summary>
        public int Is_Submitted_By_Subco { get; set; }
        public bool SavedOffline { get; set; }
        public int AddMiscellaneousRepository_ID { get; set; }
        public string Scope_Name { get; set; }
    }

    /// <summary>
    /// Transfer shape with many of DocumentPlaceholderModel's fields but no SQLite attributes or
    /// derived members; Master_Missions_Id and Site_Id are ints here and strings there, so copying
    /// between the two needs a conversion.
    /// </summary>
    public class Documents
    {
        public int Creator_Id { get; set; }
        public string Doc_Status { get; set; }
        public int Language_Id { get; set; }
        public string Last_Update_Date { get; set; }
        public int Last_Update_Id { get; set; }
        public int Master_Missions_Id { get; set; }
        public string Owner { get; set; }
        public int PWO_ID { get; set; }
        public int SR_Doc_Category_Id { get; set; }
        public int SR_Doc_Def_Id { get; set; }
        public string SR_Doc_Name { get; set; }
        public int SR_Doc_Scope_Id { get; set; }
        public int SR_Document_Id { get; set; }
        public bool Is_Applicable { get; set; }
        public string SR_Document_Ref { get; set; }
        public string SR_Doc_Type_Name { get; set; }
        public string SR_Doc_Category_Name { get; set; }
        public bool Enable { get; set; }
        public bool SubcoAccess { get; set; }
        public bool visible { get; set; }
        public int Site_Id { get; set; }
        public int version { get; set; }
        public int Edition { get; set; }
        public string Document_Path { get; set; }
        public string Document_Name { get; set; }
        public string SR_Document_Approval_Status_Comment { get; set; }
        public int SR_Document_Version_ID { get; set; }
        public bool Is_Link { get; set; }
        public int SR_Document_Approval_Status_Id { get; set; }
        public bool Is_Expected_From_Subco { get; set; }
        public double FileSize { get; set; }
        public int Group_Id { get; set; }
        public string ACK_Date { get; set; }
        public int ACK_By { get; set; }
        public string Site_Name { get; set; }
        public string Site_Code { get; set; }
        public bool Is_Edition { get; set; }
        public bool IsSubcoDeliverable { get; set; }
        public int Sr_Doc_Subco_Id { get; set; }
        public string Language_Name { get; set; }
    }

    /// <summary>
    /// Scope of a work order with a count kept as text, stored locally with an auto-incremented Id.
    /// </summary>
    public class DocumentScopeModel
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public int PWO_ID { get; set; }
        public string Scope { get; set; }
        public string Count { get; set; }
    }

    /// <summary>
    /// Inputs for adding an ad hoc document, held as public fields rather than properties; pWoId is
    /// a string while the other ids are ints.
    /// </summary>
    public class AdhocAdd
    {
        public string pWoId;
        public string sRDocName;
        public int sRDocScopeId;
        public int sRDocCategoryId;
        public int Owner;
        public int languageId;
        public int lastUpdateId;
        public DateTime lastUpdateDate;
        public int creatorId;
        public int groupId;
        public int companyId;
        public int accessGroup;
        public bool isMiscellaneous;
    }

    /// <summary>
    /// Type and category pair with an ExceptionMessage field for reporting a failure.
    /// </summary>
    public class AddhocInfo
    {
        public string SR_Doc_Type_Name { get; set; }
        public int SR_Doc_Type_Id { get; set; }
        public string SR_Doc_Category_Name { get; set; }
        public int SR_Doc_Category_Id { get; set; }
        public string ExceptionMessage { get; set; }
    }

    public class DocumentType
    {
        public string SR_Doc_Type_Name { get; set; }
        public int SR_Doc_Type_Id { get; set; }
        public bool IsActive { get; set; }
    }

    public class DocumentCategory
    {
        public string SR_Doc_Category_Name { get; set; }
        public int SR_Doc_Category_Id { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Carries a number drawn when the object is built.
    /// </summary>
    public class FileSender
    {
        public int Unique_Id { get; set; }

        /// <summary>
        /// Each instance creates its own Random and draws a value from 1000 to 99999, because Next
        /// excludes its upper bound.
        /// </summary>
        public FileSender()
        {
            Random random = new Random();
            this.Unique_Id = random.Next(1000, 100000);
        }
    }

}
