/*
 * Binds an AdditionalItemsViewModel for the work order passed in; BasePage adds the footer and
 * forwards the page lifecycle.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.AdditionalItems;

namespace BelvaRo.MvvM.Views.AdditionalItems
{
    public partial class AdditionalItemsView : BasePage
    {
        public AdditionalItemsView(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(new AdditionalItemsViewModel(workOrder));
        }
    }
}
