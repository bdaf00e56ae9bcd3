/*
 * Holds one service entry of a project-site task: its name, code, work folder and exception
 * message.
 */
namespace BelvaRo.MvvM.Models.ProjectSite
{
    public class ProjectSiteTaskServiceModel
    {
        public string ServiceName { get; set; }
        public string ServiceCode { get; set; }
        public string WorkFolder_Name { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
