using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.Milestones
{
    public partial class WorkOrderMilestonesPage : BasePage
    {
        public WorkOrderMilestonesPage(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
