/*
 * Holds one project-site task: its link ID, task ID, task name and an exception message.
 */
namespace BelvaRo.MvvM.Models.ProjectSite
{
    public class ProjectSiteTaskModel
    {
        public int SR_Project_Site_Tasks_ID { get; set; }
        public int SR_Task_ID { get; set; }
        public string SR_Task_Name { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
