/*
 * Lays out the page, then binds to it an UpdateWOInfoViewModel built from the given work order
 * model.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.WorkOrder;

namespace BelvaRo.MvvM.Views.WorkOrder
{
    public partial class UpdateWOInfoPage : BasePage
    {
        public UpdateWOInfoPage(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(new UpdateWOInfoViewModel(workOrder));
        }
    }
}
