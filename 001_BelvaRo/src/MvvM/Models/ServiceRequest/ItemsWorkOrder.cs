/*
 * Holds one work order item line as text: the quantity, supplier note, service code, supplier
 * part, description, unit and total price.
 */
namespace BelvaRo.MvvM.Models.ServiceRequest
{
    public class ItemsWorkOrder
    {
        public string Qty { get; set; }
        public string SupplierNote { get; set; }
        public string Service_LSY_Code { get; set; }
        public string Sup_PN { get; set; }
        public string Description { get; set; }
        public string Unit_Name { get; set; }
        public string Total_Price { get; set; }
    }
}
