/*
 * Holds a price revision comparison for a work order. Each GARRALIAPriceRevision row pairs the
 * work order price and total with the catalog price and total for one supplier part, and the list
 * class carries those rows with both grand totals. All amounts are strings, so comparing them
 * means parsing first.
 */
using System.Collections.Generic;

namespace BelvaRo.MvvM.Models.WorkOrder
{
    /// <summary>
    /// The Model To hold the List of GARRALIAPriceRevision with the work order and catalog totals
    /// </summary>
    public class GARRALIAPriceRevisionList
    {
        public List<GARRALIAPriceRevision> PriceRevisions { get; set; }
        public string WorkOrderTotalPrices { get; set; }
        public string CatalogTotalPrices { get; set; }
        public string ExceptionMessage { get; set; }
    }

    public class GARRALIAPriceRevision
    {
        public int Project_Services_Slips_LSY_ID { get; set; }
        public string Sup_PN { get; set; }
        public string DESCRIPTION { get; set; }
        public string QTY { get; set; }
        public string Wo_Price { get; set; }
        public string Wo_Total { get; set; }
        public string Cat_Price { get; set; }
        public string Ca_Total { get; set; }
        public string ok { get; set; }
        public string Service_LSY_Type_Name { get; set; }
    }
}
