/*
 * Holds one service of a work order: its IDs and reference, service and task names, work folder,
 * dates and customer name. Start_Date and End_Date share one rule: null or empty gives "", and any
 * other value goes through DeviceInfo.ConvertToShortDate. The setters keep the raw text, so only
 * reads see the converted form.
 */
using BelvaRo.DependencyServices.DeviceInfo;

namespace BelvaRo.MvvM.Models.ServiceRequest
{
    public class ServicesWorkOrder
    {
        public int Project_Services_ID { get; set; }
        public string Project_Services_Ref { get; set; }
        public string Service_Name { get; set; }
        public string SR_Task_Name { get; set; }
        public string WorkFolder_Name { get; set; }
        private string _Start_Date;
        public string Start_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_Start_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_Start_Date);
                }
            }
            set { _Start_Date = value; }
        }
        private string _End_Date;
        public string End_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_End_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_End_Date);
                }
            }
            set { _End_Date = value; }
        }
        public string SPR_Customer_Name { get; set; }
    }
}
