/*
 * Holds one service contract line item as text: the service name, contract and item numbers,
 * commodity code, supplier names and part number, purchasing organization, amount, description,
 * item code and type, and subset name. Is_Additional and IsMDM are strings too, so flag checks
 * compare text rather than booleans.
 */
namespace BelvaRo.MvvM.Models.SRM
{
    public class ReceiveSCLIsInfo
    {
        public string Service_Name { get; set; }
        public string MDM_Contract_NO { get; set; }
        public string MDM_Contract_Item_NO { get; set; }
        public string Contract_No { get; set; }
        public string Commodity_Code { get; set; }
        public string Supplier_Short_Name { get; set; }
        public string Supplier_Catalogue_Name { get; set; }
        public string Supplier_Part_Number { get; set; }
        public string MDM_Purchasing_Organization { get; set; }
        public string Amount { get; set; }
        public string Short_Description { get; set; }
        public string Item_Code { get; set; }
        public string Item_Type { get; set; }
        public string Subset_Name { get; set; }
        public string Is_Additional { get; set; }
        public string IsMDM { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
