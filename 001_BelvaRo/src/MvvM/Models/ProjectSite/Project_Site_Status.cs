/*
 * Pairs a project-site status ID with its name; ToString returns the name, so controls that show
 * items by ToString display it.
 */
namespace BelvaRo.MvvM.Models.ProjectSite
{
    public class Project_Site_Status
    {
        public int SR_Project_Site_Status_Id { get; set; }
        public string SR_Project_Site_Status_Name { get; set; }
        public override string ToString()
        {
            return SR_Project_Site_Status_Name;
        }
        public string ExceptionMessage { get; set; }
    }
}
