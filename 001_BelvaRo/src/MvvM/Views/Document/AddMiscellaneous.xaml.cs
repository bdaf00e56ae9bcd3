/*
 * Binds an AddMiscellaneousViewModel built from the pwoId and pwoRef the page is opened with.
 */
using BelvaRo.MvvM.ViewModels.Document;

namespace BelvaRo.MvvM.Views.Document
{
    public partial class AddMiscellaneous : BasePage
    {
        public AddMiscellaneous(int pwoId, string pwoRef)
        {
            InitializeComponent();
            Bind(new AddMiscellaneousViewModel(pwoId, pwoRef));
        }
    }
}
