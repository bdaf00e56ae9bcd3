namespace BelvaRo.MvvM.Views.SRM
{
    public partial class TransactionHistoryPage : BasePage
    {
        public TransactionHistoryPage(int pwoId)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
