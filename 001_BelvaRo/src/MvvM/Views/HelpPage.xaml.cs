using BelvaRo.Configuration;
using BelvaRo.ServiceManager;

namespace BelvaRo.MvvM.Views
{
    /// <summary>
    /// The help text of the named page, as GetHelpPageInfo gives it. The menu shows the loading
    /// indicator before it opens this page; the page hides it once the text is in.
    /// </summary>
    public partial class HelpPage : BasePage
    {
        public HelpPage(string pageName)
        {
            InitializeComponent();
            Bind(null);
            LoadHelp(pageName);
        }

        async void LoadHelp(string pageName)
        {
            HelpText.Text = await HelpPageServiceManager.GetHelpPage(pageName);
            App.HideLoading();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppSetting.OldHelpPageName = AppSetting.HelpPageName;
        }
    }
}
