/*
 * Lays out the page, then binds to it an SCLIsInfoViewModel built for the given pwoId.
 */
using BelvaRo.MvvM.ViewModels.SRM;

namespace BelvaRo.MvvM.Views.SRM
{
    public partial class SCLIsInfoPage : BasePage
    {
        public SCLIsInfoPage(int pwoId)
        {
            InitializeComponent();
            Bind(new SCLIsInfoViewModel(pwoId));
        }
    }
}
