/*
 * Signs a user in with the typed CSL and password after checking that both are filled in and that
 * the device is online. It calls LoginServiceManager.Login, then stores the answer as the only
 * local user and replaces the app's main page with the menu shell. ViewModelLocator registers this
 * class, so LoginPage binds the same instance every time it is built. That is why Cleanup empties
 * the typed fields here after a sign-in and is also called from LogOutPage. A failed check or a
 * refused sign-in shows an alert and returns before any stored data is touched.
 */
using System;
using System.Windows.Input;
using BelvaRo.Base;
using BelvaRo.DependencyServices.Global;
using BelvaRo.DependencyServices.Notification;
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.DTO;
using BelvaRo.OfflineManager;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using BelvaRo.UI.MasterDetail;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels
{
    /// <summary>
    /// Sign-in: the server's token and the user are stored (the password encrypted by the
    /// platform), push notifications are registered and the menu shell replaces the login page.
    /// A refused sign-in shows the server's message and keeps the page.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        string _CSL;
        public string CSL
        {
            get { return _CSL; }
            set
            {
                _CSL = value;
                RaisePropertyChanged(() => CSL);
            }
        }

        string _Password;
        public string Password
        {
            get { return _Password; }
            set
            {
                _Password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        bool _RememberMe;
        public bool RememberMe
        {
            get { return _RememberMe; }
            set
            {
                _RememberMe = value;
                RaisePropertyChanged(() => RememberMe);
            }
        }

        public ICommand LoginCommand { get; set; }

        public LoginViewModel()
        {
            LoginCommand = new Command(LoginClick);
        }

        /// <summary>
        /// Bound to LoginCommand. The method is async void, so a failure after an await is not
        /// returned to the command. Each check returns before the next, so an empty field never
        /// reaches the connectivity test.
        /// </summary>
        private async void LoginClick()
        {
            // The CSL must hold a non-space character, but a password made only of spaces passes.
            if (string.IsNullOrWhiteSpace(CSL) || string.IsNullOrEmpty(Password))
            {
                App.DisplayAlert(AppResources.Login_Required);
                return;
            }
            if (!CrossConnectivity.Current.IsConnected)
            {
                App.DisplayAlert(AppResources.NoInternetConnection);
                return;
            }

            // The loading indicator is hidden straight after the call and before the answer is
            // checked, so every path below runs with it gone.
            App.ShowLoading();
            ReceiveTokenDTO tokenObject = await LoginServiceManager.Login(CSL, Password);
            App.HideLoading();
            // A null answer and an answer that carries an ErrorMessage both stop here. The
            // server's message is shown when there is one, and AtlasServerConnectionFailed is
            // shown otherwise.
            if (tokenObject == null || !string.IsNullOrEmpty(tokenObject.ErrorMessage))
            {
                App.DisplayAlert(tokenObject?.ErrorMessage ?? AppResources.AtlasServerConnectionFailed);
                return;
            }

            CurrentUserRepository userRepository = new CurrentUserRepository();
            // Clearing before the insert leaves exactly one stored user, the one just signed in.
            userRepository.DeleteAll();
            await userRepository.insertDataAsync(new User
            {
                UID = Convert.ToInt32(tokenObject.UID),
                CSL = CSL,
                CurrentLoginCountry = tokenObject.CurrentLoginCountry,
                CurrentLoginBranch = tokenObject.CurrentLoginBranch,
                CurrentLoginBranchName = tokenObject.CurrentLoginBranchName,
                LoginUserName = tokenObject.LoginUserName,
                UPI = tokenObject.UPI,
                Email = tokenObject.Email,
                Token = tokenObject.Token,
                Saved_Time = DateTime.Now,
                Password = DependencyService.Get<IGlobalMethods>().Encrypt(Password),
                RememberMe = RememberMe
            });
            // Registration runs only after the user and token are stored.
            DependencyService.Get<INotification>().RegisterRemoteNotification();

            // The fields are cleared before the page is swapped, so the shared instance starts
            // empty the next time LoginPage binds it.
            Cleanup();
            App.Master = new RootPage();
            Application.Current.MainPage = App.Master;
        }

        /// <summary>
        /// Clears what was typed.
        /// </summary>
        public override void Cleanup()
        {
            // RememberMe is left as the user set it; only CSL and Password are cleared.
            CSL = string.Empty;
            Password = string.Empty;
            base.Cleanup();
        }
    }
}
