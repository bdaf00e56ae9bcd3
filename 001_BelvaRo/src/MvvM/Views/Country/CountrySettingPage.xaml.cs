/*
 * Binds a new CountrySettingViewModel; the page takes no arguments and builds a fresh model each
 * time.
 */
using BelvaRo.MvvM.ViewModels.Country;

namespace BelvaRo.MvvM.Views.Country
{
    public partial class CountrySettingPage : BasePage
    {
        public CountrySettingPage()
        {
            InitializeComponent();
            Bind(new CountrySettingViewModel());
        }
    }
}
