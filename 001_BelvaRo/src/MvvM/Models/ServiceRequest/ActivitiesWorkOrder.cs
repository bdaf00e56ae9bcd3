/*
 * Holds one service slip activity of a work order: the slip ID and name, service name, and mode
 * and status names. Sub_Sending_Date returns "" for null or empty; otherwise it returns the stored
 * text passed through DeviceInfo.ConvertToShortDate, so that helper decides the display format.
 */
using BelvaRo.DependencyServices.DeviceInfo;
using Xamarin.Forms;

namespace BelvaRo.MvvM.Models.ServiceRequest
{
    public class ActivitiesWorkOrder
    {
        public int Project_Services_Slips_ID { get; set; }
        public string Service_slip_Name { get; set; }
        public string GServices_Name { get; set; }
        
        private string _Sub_Sending_Date;
        public string Sub_Sending_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_Sub_Sending_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_Sub_Sending_Date);
                }
            }
            set { _Sub_Sending_Date = value; }
        }
        public string Project_Services_Slip_Mode_Name { get; set; }
        public string Project_Service_Slip_Status_Name { get; set; }
    }
}
