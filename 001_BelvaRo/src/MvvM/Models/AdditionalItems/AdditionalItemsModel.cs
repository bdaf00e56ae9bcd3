/*
 * Plain data holders for the additional items attached to a work order, and for the visible and
 * enabled state of the control that adds them.
 */
namespace BelvaRo.MvvM.Models.AdditionalItems
{
    public class AdditionalItemsModel
    {
        public int PWO_AdditionalItems_ID { get; set; }

        public string PWO_ID { get; set; }

        public string SupplierNote { get; set; }

        public string MDM_Long_Description { get; set; }

        public string Service_LSY_Code { get; set; }

        public string SR_AdditionalItems_Description { get; set; }

        public int QTY { get; set; }

        /// <summary>
        /// Total_Price is stored as text, and nothing here applies DecimalPlace or DecimalPlaceRnd
        /// to it.
        /// </summary>
        public string Total_Price { get; set; }

        public string SR_AdditionalItems_Type_Name { get; set; }

        public bool IsFreeText { get; set; }

        public string WorkFolder_Name { get; set; }

        public string SR_Currency_Value { get; set; }

        public int DecimalPlace { get; set; }

        public int DecimalPlaceRnd { get; set; }

        public int Quote_Header_ID { get; set; }

        public string Quote_Header_Ref { get; set; }

        public int Is_PartialDC { get; set; }

        public bool VisibleDeleteAdditionalItems { get; set; }
    }

    /// <summary>
    /// Visible and Enable are separate flags, so an option can be visible yet disabled.
    /// </summary>
    public class ValidAddAdditionalItems
    {
        public bool Visible { get; set; }

        public bool Enable { get; set; }
    }
}
