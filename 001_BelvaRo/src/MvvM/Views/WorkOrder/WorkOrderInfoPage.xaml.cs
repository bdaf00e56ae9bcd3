/*
 * Lays out the page, then binds to it a WOInfoViewModel that receives pwoId, creator and
 * viewWorkOrderAmount exactly as given.
 */
using BelvaRo.MvvM.ViewModels.WorkOrder;

namespace BelvaRo.MvvM.Views.WorkOrder
{
    public partial class WorkOrderInfoPage : BasePage
    {
        public WorkOrderInfoPage(int pwoId, string creator, bool viewWorkOrderAmount)
        {
            InitializeComponent();
            Bind(new WOInfoViewModel(pwoId, creator, viewWorkOrderAmount));
        }
    }
}
