/*
 * Holds one activity row, stored locally through sqlite-net, with properties that turn its raw
 * fields into what the screen binds to. The date getter turns a null or empty date into "", Status
 * picks a localized label from IS_CANCELLED, and the two [Ignore] flags, which are never stored as
 * columns, decide which action button shows: acknowledge for a cancelled activity not yet
 * acknowledged, add-contingency for any activity not cancelled.
 */
using BelvaRo.Configuration;
using BelvaRo.DependencyServices.DeviceInfo;
using BelvaRo.Resx;
using SQLite;
using Xamarin.Forms;

namespace BelvaRo.MvvM.Models
{
    public class ActivityModel
    {
        [PrimaryKey, AutoIncrement]

        public int Id { get; set; }

        public int Subco_Project_Services_Slips_ID { get; set; }
        public string Activity_Name { get; set; }
        private string _ReceivedDate;
        public string Received_DATE
        {
            get
            {
                if (( string.IsNullOrEmpty(_ReceivedDate)))
                {
                    return "";
                }
                return _ReceivedDate;
            }
            set
            {
                _ReceivedDate = value;
            }
        }
        [Ignore]
        public string Received_DATE_DT
        {
            get
            {
                // Passes the raw backing field; an empty date is given back as it is.
                return DeviceInfo.ConvertToShortDate(_ReceivedDate);
            }
        }
        public string PROJECT_SERVICES_REF { get; set; }
        public string SERVICE_NAME { get; set; }
        public int PROJECT_SERVICES_ID { get; set; }
        public int Project_Services_Slips_ID { get; set; }
        public string Status
        {
            get
            {
                return (IS_CANCELLED) ? AppResources.Cancelled : AppResources.Active;
            }
        }
        public bool IS_CANCELLED { get; set; }
        public int IS_ACK { get; set; }
        public int PWO_Id { get; set; }

        [Ignore]
        public bool DisplayAckButton
        {
            get
            {
                // True only when the activity is cancelled and IS_ACK is 0; for example
                // IS_CANCELLED true with IS_ACK 1 gives false, so an acknowledged activity hides
                // the button.
                return (this.IS_CANCELLED && this.IS_ACK == 0) ? true : false;

            }
        }

        [Ignore]
        public bool DisplayAddContingencyButton
        {
            get
            {
                return (!this.IS_CANCELLED) ? true : false;

            }
        }
    }
}
