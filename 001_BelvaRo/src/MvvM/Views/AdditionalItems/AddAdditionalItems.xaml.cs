using BelvaRo.MvvM.Models.AdditionalItems;

namespace BelvaRo.MvvM.Views.AdditionalItems
{
    public partial class AddAdditionalItems : BasePage
    {
        public AddAdditionalItems(SearchAdditionalItems item, string pwoId)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
