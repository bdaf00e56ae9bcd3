/*
 * Defines the lookup lists for work-order status, category, supplier and customer, each an id
 * paired with a name, whose ToString returns the name so that any list showing them as text shows
 * the name.
 */
namespace BelvaRo.MvvM.Models
{
    public class WO_Status
    {
        public int WO_Status_ID { get; set; }
        public string WO_Status_Name { get; set; }
        public override string ToString()
        {
            return WO_Status_Name;
        }
    }

    public class WO_Category
    {
        public int Category_ID { get; set; }
        public string Category_Name { get; set; }
        public override string ToString()
        {
            return Category_Name;
        }
    }


    public class Supplier
    {
        public int Supplier_ID { get; set; }
        public string Supplier_Name { get; set; }
        public override string ToString()
        {
            // Supplier names over 30 characters show as their first 30 plus "..."; shorter ones
            // show whole.
            if (Supplier_Name.Length > 30)
            {
                Supplier_Name = Supplier_Name.Substring(0, 30) + "...";
            }
            return Supplier_Name;
        }
    }

    public class Customer
    {
        public int Customer_ID { get; set; }
        public string Customer_Name { get; set; }
        public override string ToString()
        {
            return Customer_Name;
        }
    }

}
