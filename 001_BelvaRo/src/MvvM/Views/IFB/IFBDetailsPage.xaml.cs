/*
 * Binds an IFBDetailsViewModel for the transactionId given to the page; BasePage adds the footer.
 */
using BelvaRo.MvvM.ViewModels.IFB;

namespace BelvaRo.MvvM.Views.IFB
{
    public partial class IFBDetailsPage : BasePage
    {
        public IFBDetailsPage(int transactionId)
        {
            InitializeComponent();
            Bind(new IFBDetailsViewModel(transactionId));
        }
    }
}
