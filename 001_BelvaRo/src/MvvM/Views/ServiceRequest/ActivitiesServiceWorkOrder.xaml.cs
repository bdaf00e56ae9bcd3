/*
 * Lays out the page, then binds to it a view model that receives both the service work order and
 * its woRef exactly as given.
 */
using BelvaRo.MvvM.ViewModels.ServiceRequest;

namespace BelvaRo.MvvM.Views.ServiceRequest
{
    public partial class ActivitiesServiceWorkOrder : BasePage
    {
        public ActivitiesServiceWorkOrder(Models.ServiceRequest.ServicesWorkOrder service, string woRef)
        {
            InitializeComponent();
            Bind(new GetActivitiesServiceWorkOrderViewModel(service, woRef));
        }
    }
}
