/*
 * Lays out the page, then binds to it a WOListViewModel that receives the search, projectSiteId
 * and action exactly as given.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.WorkOrder;

namespace BelvaRo.MvvM.Views
{
    public partial class WorkOrderListPage : BasePage
    {
        public WorkOrderListPage(SearchSDTWO search, int projectSiteId, string action)
        {
            InitializeComponent();
            Bind(new WOListViewModel(search, projectSiteId, action));
        }
    }
}
