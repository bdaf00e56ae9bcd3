/*
 * Holds submission data for a work order: the operations text, contingency count, attachment names
 * and milestone reference.
 */
namespace BelvaRo.MvvM.Models
{
    public class SubmitWorkOrderModel
    {
        public string Operations { get; set; }
        public int ContingencyCount { get; set; }
        public string AttachmentNames { get; set; }
        public string MILESTONE_PWO_REF { get; set; }
    }
}
