using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views
{
    public partial class WOHome : BasePage
    {
        public WOHome(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
