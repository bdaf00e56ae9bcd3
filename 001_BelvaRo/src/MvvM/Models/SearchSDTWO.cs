/*
 * Holds work order search filters: the reference and category; the status, supplier, customer and
 * project IDs; both site texts; the project site and SRM. It also carries display names for the
 * chosen status, supplier, customer and project.
 */
namespace BelvaRo.MvvM.Models
{
    public class SearchSDTWO
    {
        public string WO_Ref { get; set; }
        public string CategoryWO { get; set; }
        public int PWO_Status_ID { get; set; }
        public int Supplier_ID { get; set; }
        public int Customer_ID { get; set; }
        public int Project_ID { get; set; }
        public string SiteA { get; set; }
        public string SiteB { get; set; }
        public string PWO_Status_Name { get; set; }
        public string Supplier_Name { get; set; }
        public string Customer_Name { get; set; }
        public string Project_Name { get; set; }
        public string SR_Project_Site { get; set; }
        public string SRM { get; set; }
    }
}
