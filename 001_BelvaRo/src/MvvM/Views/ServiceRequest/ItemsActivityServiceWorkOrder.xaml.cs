/*
 * Lays out the page, then binds to it a GetItemsActivitiesServiceWorkOrderViewModel built from the
 * given work order activity.
 */
using BelvaRo.MvvM.Models.ServiceRequest;
using BelvaRo.MvvM.ViewModels.ServiceRequest;

namespace BelvaRo.MvvM.Views.ServiceRequest
{
    public partial class ItemsActivityServiceWorkOrder : BasePage
    {
        public ItemsActivityServiceWorkOrder(ActivitiesWorkOrder activity, string woRef)
        {
            InitializeComponent();
            Bind(new GetItemsActivitiesServiceWorkOrderViewModel(activity));
        }
    }
}
