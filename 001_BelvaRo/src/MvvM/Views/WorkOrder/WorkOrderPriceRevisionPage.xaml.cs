namespace BelvaRo.MvvM.Views.WorkOrder
{
    public partial class WorkOrderPriceRevisionPage : BasePage
    {
        public WorkOrderPriceRevisionPage(string pwoId, string woRef, string currencyValue)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
