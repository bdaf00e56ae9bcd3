/*
 * Lays out the page, then binds to it a TransactionHistoryViewModel built for the given pwoId.
 */
using BelvaRo.MvvM.ViewModels.SRM;

namespace BelvaRo.MvvM.Views.SRM
{
    public partial class TransactionHistoryPage : BasePage
    {
        public TransactionHistoryPage(int pwoId)
        {
            InitializeComponent();
            Bind(new TransactionHistoryViewModel(pwoId));
        }
    }
}
