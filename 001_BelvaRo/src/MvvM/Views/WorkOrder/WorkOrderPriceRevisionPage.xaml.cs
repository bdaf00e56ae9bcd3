/*
 * Lays out the page, shows the work order reference in a label, then binds a
 * PriceRevisionViewModel.
 */
using BelvaRo.MvvM.ViewModels.WorkOrder;

namespace BelvaRo.MvvM.Views.WorkOrder
{
    public partial class WorkOrderPriceRevisionPage : BasePage
    {
        public WorkOrderPriceRevisionPage(string pwoId, string woRef, string currencyValue)
        {
            InitializeComponent();
            // The reference is written straight into the label, and the view model gets only pwoId
            // and currencyValue.
            WoRef.Text = woRef;
            Bind(new PriceRevisionViewModel(pwoId, currencyValue));
        }
    }
}
