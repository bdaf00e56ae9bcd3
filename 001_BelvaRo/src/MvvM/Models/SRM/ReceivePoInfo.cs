/*
 * Holds one purchase order line as text: the line IDs, supplier part, description and note, unit
 * price and unit, quantity, delivery date, total and currency, version, work-order submission date
 * and work folder. Every value, numbers included, is a string, so callers must parse it before
 * doing arithmetic.
 */
using System;

namespace BelvaRo.MvvM.Models.SRM
{
    public class ReceivePoInfo
    {
        public string WO_Line_ID { get; set; }
        public string SHC_LINE_ID { get; set; }
        public string PO_LINE_ID { get; set; }
        public string Sup_PN { get; set; }
        public string Description { get; set; }
        public string SupplierNote { get; set; }
        public string Price_Unit { get; set; }
        public string Unit_Char { get; set; }
        public string PO_LineItem_Quantity { get; set; }
        public string Deliv_Date { get; set; }
        public string TotalPrice { get; set; }
        public string CUR { get; set; }
        public string Version { get; set; }
        public string U { get; set; }
        public string WO_SubmissionDate { get; set; }
        public string WorkFolder_Name { get; set; }
        public string DV_LINE_ITEM_QTY { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
