using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views
{
    public partial class ServicesWorkOrder : BasePage
    {
        public ServicesWorkOrder(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
