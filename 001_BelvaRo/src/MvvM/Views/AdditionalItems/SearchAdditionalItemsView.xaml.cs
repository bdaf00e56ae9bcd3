/*
 * Binds a SearchAdditionalItemsViewModel for the work order passed in; BasePage adds the footer
 * and forwards the page lifecycle.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.AdditionalItems;

namespace BelvaRo.MvvM.Views.AdditionalItems
{
    public partial class SearchAdditionalItemsView : BasePage
    {
        public SearchAdditionalItemsView(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(new SearchAdditionalItemsViewModel(workOrder));
        }
    }
}
