/*
 * Binds an AddAdditionalItemsViewModel built from the chosen SearchAdditionalItems result and the
 * pwoId the page receives.
 */
using BelvaRo.MvvM.Models.AdditionalItems;
using BelvaRo.MvvM.ViewModels.AdditionalItems;

namespace BelvaRo.MvvM.Views.AdditionalItems
{
    public partial class AddAdditionalItems : BasePage
    {
        public AddAdditionalItems(SearchAdditionalItems item, string pwoId)
        {
            InitializeComponent();
            Bind(new AddAdditionalItemsViewModel(item, pwoId));
        }
    }
}
