using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.AdditionalItems
{
    public partial class AdditionalItemsView : BasePage
    {
        public AdditionalItemsView(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
