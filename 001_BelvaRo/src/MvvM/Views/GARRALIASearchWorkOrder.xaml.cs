/*
 * Binds a new GARRALIASearchWorkOrderViewModel; the page takes no arguments, so each instance
 * starts a fresh search.
 */
using BelvaRo.MvvM.ViewModels.WorkOrder;

namespace BelvaRo.MvvM.Views
{
    public partial class GARRALIASearchWorkOrder : BasePage
    {
        public GARRALIASearchWorkOrder()
        {
            InitializeComponent();
            Bind(new GARRALIASearchWorkOrderViewModel());
        }
    }
}
