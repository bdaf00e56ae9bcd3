using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.AdditionalItems
{
    public partial class SearchAdditionalItemsView : BasePage
    {
        public SearchAdditionalItemsView(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
