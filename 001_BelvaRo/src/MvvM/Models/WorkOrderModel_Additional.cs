/*
 * Wraps a work order with a flag for viewing its amount.
 */
namespace BelvaRo.MvvM.Models
{
    public class WorkOrderModel_Additional
    {
        public WorkOrderModel WOInfo { get; set; }
        public bool View_WorkOrder_Amount { get; set; }
    }
}
