/*
 * Binds a ComparePoViewModel for the pwoId given to the page; BasePage adds the footer.
 */
using BelvaRo.MvvM.ViewModels.SRM;

namespace BelvaRo.MvvM.Views.SRM
{
    public partial class ComparePoPage : BasePage
    {
        public ComparePoPage(int pwoId)
        {
            InitializeComponent();
            Bind(new ComparePoViewModel(pwoId));
        }
    }
}
