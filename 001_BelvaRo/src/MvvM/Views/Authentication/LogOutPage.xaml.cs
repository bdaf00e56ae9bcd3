using BelvaRo.OfflineManager;
using Xamarin.Forms;

namespace BelvaRo.MvvM.Views.Authentication
{
    /// <summary>
    /// Opening it signs out: the stored user is removed, the menu shell is left and the login page
    /// shows.
    /// </summary>
    public partial class LogOutPage : BasePage
    {
        public LogOutPage()
        {
            InitializeComponent();
            Bind(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            new CurrentUserRepository().DeleteAll();
            App.Locator.Login.Cleanup();
            App.Master = null;
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }
    }
}
