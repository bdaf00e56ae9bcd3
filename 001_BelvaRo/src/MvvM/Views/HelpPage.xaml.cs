using BelvaRo.Configuration;
using BelvaRo.ServiceManager;

namespace BelvaRo.MvvM.Views
{
    /// <summary>
    /// The help text of the named page, as GetHelpPageInfo gives it, asked for once the page is on
    /// screen (so that a connection error opens above it). The menu shows the loading indicator
    /// before it opens this page; the page hides it once the answer is in.
    /// </summary>
    public partial class HelpPage : BasePage
    {
        readonly string pageName;
        bool asked;

        public HelpPage(string pageName)
        {
            InitializeComponent();
            Bind(null);
            this.pageName = pageName;
        }

        async void LoadHelp()
        {
            HelpText.Text = await HelpPageServiceManager.GetHelpPage(pageName);
            App.HideLoading();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppSetting.OldHelpPageName = AppSetting.HelpPageName;
            if (!asked)
            {
                asked = true;
                LoadHelp();
            }
        }
    }
}
