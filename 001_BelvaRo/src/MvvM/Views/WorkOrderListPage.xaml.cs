using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views
{
    public partial class WorkOrderListPage : BasePage
    {
        public WorkOrderListPage(SearchSDTWO search, int projectSiteId, string action)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
