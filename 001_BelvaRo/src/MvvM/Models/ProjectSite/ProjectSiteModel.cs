/*
 * Holds one project site as a sqlite-net table row, keyed on SR_Project_Site_ID, with its
 * customer, site, status and counts. The key has no AutoIncrement, so the ID must be supplied and
 * must stay unique within the table.
 */
using SQLite;

namespace BelvaRo.MvvM.Models.ProjectSite
{
    public class ProjectSiteModel
    {
        [PrimaryKey]
        public int SR_Project_Site_ID { get; set; }
        public string SR_Project_Site_Ref { get; set; }
        public int Master_Mission_ID { get; set; }
        public string Project_Name { get; set; }
        public int SPR_Customer_ID { get; set; }
        public string SPR_Customer_Name { get; set; }
        public int Site_ID { get; set; }
        public string Site_Name { get; set; }
        public string Site_Code { get; set; }
        public int SR_Project_Site_Status_Id { get; set; }
        public string SR_Project_Site_Status_Name { get; set; }
        public int Is_Mandatory_Milestone { get; set; }
        public int Is_Mandatory_MasterMission { get; set; }
        public int CountWo { get; set; }
    }
}
