/*
 * Stores one project service locally through sqlite-net; Id is a local auto-incremented key,
 * separate from the PROJECT_SERVICES_ID and PWO_Id values the row carries.
 */
using SQLite;

namespace BelvaRo.MvvM.Models
{
    public class ProjectServiceModel
    {
        [PrimaryKey, AutoIncrement]

        public int Id { get; set; }
        public int PROJECT_SERVICES_ID { get; set; }
        public string PROJECT_SERVICES_REF { get; set; }
        public string SERVICE_NAME { get; set; }
        public string Site_Code { get; set; }
        public string Site_Name { get; set; }
        public string WO_Ref { get; set; }
        public int PWO_Id { get; set; }
    }
}
