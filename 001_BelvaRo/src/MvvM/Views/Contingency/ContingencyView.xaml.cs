/*
 * Binds a ContingencyViewModel for the work order passed in; BasePage adds the footer and
 * lifecycle forwarding.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.Contingency;

namespace BelvaRo.MvvM.Views.Contingency
{
    public partial class ContingencyView : BasePage
    {
        public ContingencyView(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(new ContingencyViewModel(workOrder));
        }
    }
}
