/*
 * Lays out the page, then binds to it an SrmTabViewModel built for the given pwoId.
 */
using BelvaRo.MvvM.ViewModels.SRM;

namespace BelvaRo.MvvM.Views.SRM
{
    public partial class SrmTabPage : BasePage
    {
        public SrmTabPage(int pwoId)
        {
            InitializeComponent();
            Bind(new SrmTabViewModel(pwoId));
        }
    }
}
