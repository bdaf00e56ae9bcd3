using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.Contingency
{
    public partial class ContingencyView : BasePage
    {
        public ContingencyView(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
