/*
 * Lays out the page, then binds to it a PoInfoViewModel built for the given pwoId.
 */
using BelvaRo.MvvM.ViewModels.SRM;

namespace BelvaRo.MvvM.Views.SRM
{
    public partial class PoInfoPage : BasePage
    {
        public PoInfoPage(int pwoId)
        {
            InitializeComponent();
            Bind(new PoInfoViewModel(pwoId));
        }
    }
}
