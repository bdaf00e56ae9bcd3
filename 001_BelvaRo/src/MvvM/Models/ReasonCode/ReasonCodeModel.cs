/*
 * Holds a reason's ID, code and name; ToString returns the name, not the code, for display.
 */
namespace BelvaRo.MvvM.Models.ReasonCode
{
    public class ReasonCodeModel
    {
        public int SR_Reason_ID { get; set; }
        public string SR_Reason_Code { get; set; }
        public string SR_Reason_Name { get; set; }
        public override string ToString()
        {
            return SR_Reason_Name;
        }
    }
}
