/*
 * Holds one supplier part's values as side-by-side text pairs: quantity, supplier note, date and
 * price, with the C_ and S_ prefixes marking the two compared sides.
 */
namespace BelvaRo.MvvM.Models.SRM
{
    public class ReceiveComparePo
    {
        public string Sup_PN { get; set; }
        public string C_Quantity { get; set; }
        public string S_Quantity { get; set; }
        public string C_SNote { get; set; }
        public string S_SNote { get; set; }
        public string C_Date { get; set; }
        public string S_Date { get; set; }
        public string C_Price { get; set; }
        public string S_Price { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
