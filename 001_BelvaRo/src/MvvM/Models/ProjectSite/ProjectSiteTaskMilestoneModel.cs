/*
 * Holds one task milestone row for display: the main milestone name, planned date, update text and
 * predecessor name. Planned_Date returns "" for null or empty and otherwise passes the stored text
 * through DeviceInfo.ConvertToShortDate.
 */
using BelvaRo.DependencyServices.DeviceInfo;

namespace BelvaRo.MvvM.Models.ProjectSite
{
    public class ProjectSiteTaskMilestoneModel
    {
        public string Main_Milestone_Name { get; set; }
        private string _Planned_Date;
        public string Planned_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_Planned_Date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_Planned_Date);
                }
            }
            set { _Planned_Date = value; }
        }
        public string Update { get; set; }
        public string Predecessor_Milestone_Name { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
