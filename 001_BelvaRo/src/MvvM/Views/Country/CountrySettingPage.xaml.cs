namespace BelvaRo.MvvM.Views.Country
{
    public partial class CountrySettingPage : BasePage
    {
        public CountrySettingPage()
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
