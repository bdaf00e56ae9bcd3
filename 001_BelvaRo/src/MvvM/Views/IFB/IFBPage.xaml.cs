/*
 * Binds an IFBViewModel for the pwoId given to the page; BasePage adds the footer.
 */
using BelvaRo.MvvM.ViewModels.IFB;

namespace BelvaRo.MvvM.Views.IFB
{
    public partial class IFBPage : BasePage
    {
        public IFBPage(int pwoId)
        {
            InitializeComponent();
            Bind(new IFBViewModel(pwoId));
        }
    }
}
