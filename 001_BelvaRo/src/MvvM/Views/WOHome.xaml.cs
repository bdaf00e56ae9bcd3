/*
 * Lays out the page, then binds to it a WOHomeViewModel built from the given work order.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.WorkOrder;

namespace BelvaRo.MvvM.Views
{
    public partial class WOHome : BasePage
    {
        public WOHome(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(new WOHomeViewModel(workOrder));
        }
    }
}
