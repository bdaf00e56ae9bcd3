/*
 * Pairs a reason category ID with its code; ToString returns Category_Code, which is the text
 * shown for display.
 */
namespace BelvaRo.MvvM.Models.ReasonCode
{
    public class ReasonCategoryModel
    {
        public int Sr_Reason_Category_ID { get; set; }
        public string Category_Code { get; set; }
        public override string ToString()
        {
            return Category_Code;
        }
        public string ExceptionMessage { get; set; }
    }
}
