/*
 * Holds one work order both as a sqlite-net table row, keyed by an ID that SQLite assigns on
 * insert, and as a bindable MvvmLight object. Its date strings share one read rule: null or empty
 * gives "", and other text is returned through DeviceInfo.ConvertToShortDate. Two values are
 * derived rather than stored: DescriptionWO is rebuilt from Service_Description whenever it is
 * assigned, and IsSRM maps Is_SRM to a resource label on each read. The two status colors are kept
 * out of the table.
 */
using BelvaRo.DependencyServices.DeviceInfo;
using BelvaRo.Resx;
using GalaSoft.MvvmLight;
using SQLite;
using Xamarin.Forms;

namespace BelvaRo.MvvM.Models
{
    public class WorkOrderModel : ViewModelBase
    {
        /// <summary>
        /// This is 0 on a new object; SQLite fills it in when the row is inserted.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string rownumber { get; set; }
        public string PWO_ID { get; set; }
        public string WO_Ref { get; set; }
        public int Company_ID { get; set; }
        public string Company_Name { get; set; }
        public int SR_Project_Site_ID { get; set; }
        public string SR_Project_Site_Ref { get; set; }
        public string PWMail_ID { get; set; }
        public string SiteA { get; set; }
        public string SiteACode { get; set; }
        public string Site_ID { get; set; }
        public string Site_B { get; set; }
        public string SiteBCode { get; set; }
        public string Site2_ID { get; set; }
        public string isMDM { get; set; }
        public int? PWO_Status_ID { get; set; }
        public string TL_Login_ID { get; set; }
        private string _Creation_Date;
        public string Creation_Date
        {
            get
            {
                // The setter keeps the raw text. Because sqlite-net saves through getters, a saved
                // row holds the converted short date, which then passes through
                // DeviceInfo.ConvertToShortDate again on the next read.
                if (string.IsNullOrEmpty(_Creation_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_Creation_Date);
                }
            }
            set { _Creation_Date = value; }
        }
        private string _On_Air_Date;
        public string On_Air_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_On_Air_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_On_Air_Date);
                }
            }
            set { _On_Air_Date = value; }
        }
        private string _Acceptance_Date;
        public string Acceptance_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_Acceptance_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_Acceptance_Date);
                }
            }
            set { _Acceptance_Date = value; }
        }
        public string SRM_IDC_Status_Name { get; set; }
        public string PWO_Status_Name { get; set; }
        public string PWO_Type_Name { get; set; }
        public string TL { get; set; }
        public string Spr_Customer_ID { get; set; }
        public string Master_Missions_ID { get; set; }
        public string Project_Name { get; set; }
        public string SPR_Customer_Name { get; set; }
        public string SR_WO_Creation_Identifier { get; set; }
        public string DT_WO_Creation_Identifier { get; set; }
        public string IsParent { get; set; }
        public int IDC_Status_ID { get; set; }
        public string PO_ID { get; set; }
        public string GR_Number { get; set; }
        public string SCH_ID { get; set; }
        public string Creator { get; set; }
        private string _Sub_Ack_Date;
        public string Sub_Ack_Date
        {
            get
            {
                // Sub_Ack_Date and Last_Sent_Date follow the same empty-or-convert rule as the
                // other date strings in this class.
                if (string.IsNullOrEmpty(_Sub_Ack_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_Sub_Ack_Date);
                }
            }
            set { _Sub_Ack_Date = value; }
        }
        private string _Last_Sent_Date;
        public string Last_Sent_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_Last_Sent_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_Last_Sent_Date);
                }
            }
            set { _Last_Sent_Date = value; }
        }
        public string Is_Installation { get; set; }
        public string Service_Description { get; set; }
        private string _DescriptionWO;
        public string DescriptionWO
        {
            get
            {
                return _DescriptionWO;
            }
            // The assigned value is ignored; the text comes from Service_Description, which must
            // be set first. Text over 30 characters is cut to 30 plus "...", so a 45-character
            // description becomes 33 characters, and null gives "". Assigning anything recomputes
            // the text and raises the change.
            set{
                if(Service_Description != null)
                {
                    if (Service_Description.Length > 30)
                    {
                        _DescriptionWO = Service_Description.Substring(0, 30) + "...";
                    }
                    else
                    {
                        _DescriptionWO = Service_Description;
                    }
                }
                else
                {
                    _DescriptionWO = "";
                }
                RaisePropertyChanged(() => DescriptionWO);
            }
        }
        public string Configuration { get; set; }
        public string MainTechno { get; set; }
        public string WO_Category { get; set; }
        public int Project_Services_Count { get; set; }
        public string SR_Currency_Value { get; set; }
        public int Partial_DC_Count { get; set; }
        public string Is_SRM { get; set; }
        private string _isSrm;
        public string IsSRM
        {
            // This is read-only and recomputed on each read. Exactly "1" gives AppResources.SRM;
            // any other value, null included, gives AppResources.NonSRM. _isSrm only holds the
            // last result.
            get
            {
                if(Is_SRM == "1")
                {
                    _isSrm = AppResources.SRM;
                }
                else
                {
                    _isSrm = AppResources.NonSRM;
                }
                return _isSrm;
            }
        }

        /// <summary>
        /// sqlite-net ignores these, so the colors exist only in memory and come back as defaults
        /// when a row is loaded.
        /// </summary>
        [Ignore]
        public Color Internal_Status_Color { get; set; }
        [Ignore]
        public Color Internal_Status_BackColor { get; set; }
    }
}
