/*
 * Pairs a project ID with its name; ToString returns the name for display.
 */
namespace BelvaRo.MvvM.Models
{
    public class Project
    {
        public int Project_ID { get; set; }
        public string Project_Name { get; set; }
        public override string ToString()
        {
            return Project_Name;
        }
    }
}
