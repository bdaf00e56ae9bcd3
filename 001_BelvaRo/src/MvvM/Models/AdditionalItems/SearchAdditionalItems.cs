/*
 * Models for searching additional items: a catalogue row that SQLite can store, plus two pick-list
 * entries whose ToString returns the display name.
 */
namespace BelvaRo.MvvM.Models.AdditionalItems
{
    /// <summary>
    /// Derives from MvvmLight's ViewModelBase yet raises no change notifications of its own; every
    /// value, including price and decimal places, is held as a string.
    /// </summary>
    public class SearchAdditionalItems : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// SQLite assigns ID when the row is inserted.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }

        public string rownumber { get; set; }

        public string Service_LSY_Company_ID { get; set; }

        public string Service_LSY_ID { get; set; }

        public string Currency_ID { get; set; }

        public string Currency_Name { get; set; }

        public string Service_LSY_Type_Name { get; set; }

        public string Company_ID { get; set; }

        public string Company_Code { get; set; }

        public string Company_Name { get; set; }

        public string Sup_CN { get; set; }

        public string Sup_PN { get; set; }

        public string Service_LSY_Code { get; set; }

        public string Service_LSY_Name { get; set; }

        public string Price { get; set; }

        public string CUR { get; set; }

        public string Service_LSY_Type_ID { get; set; }

        public string unit_Name { get; set; }

        public string Unit_ID { get; set; }

        public string SubsetName { get; set; }

        public string Is_Additional { get; set; }

        public string DecimalPlace { get; set; }

        public string DecimalPlaceRnd { get; set; }
    }

    public class QuantityWBSEAdditionalItems
    {
        public string WorkFolder_ID { get; set; }

        public string WorkFolder_Name { get; set; }

        /// <summary>
        /// Returning the name lets a control that shows items through ToString display the work
        /// folder name; this is null when WorkFolder_Name is unset.
        /// </summary>
        public override string ToString()
        {
            return WorkFolder_Name;
        }
    }

    public class AdditionalItemsType
    {
        public int Service_LSY_Type_ID { get; set; }

        public string Service_LSY_Type_Name { get; set; }

        /// <summary>
        /// As with the work folder entry, the type name is what a list shows for this item.
        /// </summary>
        public override string ToString()
        {
            return Service_LSY_Type_Name;
        }
    }
}
