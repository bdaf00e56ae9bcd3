/*
 * Binds a MilestonesViewModel for the work order passed in; BasePage adds the footer and lifecycle
 * forwarding.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.Milestones;

namespace BelvaRo.MvvM.Views.Milestones
{
    public partial class WorkOrderMilestonesPage : BasePage
    {
        public WorkOrderMilestonesPage(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(new MilestonesViewModel(workOrder));
        }
    }
}
