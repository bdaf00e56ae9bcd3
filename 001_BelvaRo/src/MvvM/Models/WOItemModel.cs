/*
 * Holds one work order item as a sqlite-net row with an auto-assigned Id, linked by PWO_Id and
 * PWO_Ref. QTY, Price and Total_Price are separate doubles; nothing in this class derives the
 * total from the other two.
 */
using SQLite;

namespace BelvaRo.MvvM.Models
{
    public class WOItemModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int PWO_Id { get; set; }
        public string PWO_Ref { get; set; }
        public string Site_Code { get; set; }
        public string Site_Name { get; set; }
        public string Sup_CN { get; set; }
        public string Sup_PN { get; set; }
        public string Description { get; set; }
        public double QTY { get; set; }
        public double Price { get; set; }
        public double Total_Price { get; set; }
        public string SupplierNote { get; set; }
        public string IsAdditional { get; set; }
    }
}
