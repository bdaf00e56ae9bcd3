using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.WorkOrder
{
    public partial class UpdateWOInfoPage : BasePage
    {
        public UpdateWOInfoPage(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
