/*
 * Lays out the page, then binds to it a ServicesWorkOrderViewModel built from the given work order
 * model.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.ServiceRequest;

namespace BelvaRo.MvvM.Views
{
    public partial class ServicesWorkOrder : BasePage
    {
        public ServicesWorkOrder(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(new ServicesWorkOrderViewModel(workOrder));
        }
    }
}
