using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.Sites
{
    public partial class SiteInfoMainPage : BasePage
    {
        public SiteInfoMainPage(WorkOrderModel workOrder)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
