/*
 * Holds search filters for project sites: the reference, status, customer, project and site, plus
 * display names for the chosen status, customer and project.
 */
namespace BelvaRo.MvvM.Models.ProjectSite
{
    public class ProjectSiteSearchModel
    {
        public string Project_Site_Ref { get; set; }
        public int Project_Site_Status_ID { get; set; }
        public int Customer_ID { get; set; }
        public int Project_ID { get; set; }
        public string Site { get; set; }
        public string Project_Site_Status_Name { get; set; }
        public string Customer_Name { get; set; }
        public string Project_Name { get; set; }
    }
}
