/*
 * Starts the app: it prepares stored settings, picks the first page from the Android SDK level and
 * any remembered stored user, and wires app-wide handlers for connectivity changes and the "CRM"
 * and "ConnetionFailed" messages. Those handlers use the static Master to choose between replacing
 * MainPage and pushing onto the menu's detail stack. A remembered, online start sets a flag that
 * OnStart uses to refresh the login token, and OnResume rechecks the version with the server.
 */
using BelvaRo.Authentication;
using BelvaRo.Configuration;
using BelvaRo.DependencyServices.Global;
using BelvaRo.DependencyServices.Localization;
using BelvaRo.DependencyServices.Notification;
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.DTO;
using BelvaRo.Enums;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels;
using BelvaRo.MvvM.Views;
using BelvaRo.MvvM.Views.Authentication;
using BelvaRo.OfflineManager;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using BelvaRo.UI.MasterDetail;
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;

namespace BelvaRo
{
    public partial class App : Application
    {
        /// <summary>
        /// Null means no RootPage is known, as after the resets in this class; the
        /// "ConnetionFailed" handler uses this to choose between replacing MainPage and pushing a
        /// page.
        /// </summary>
        public static RootPage Master;
        /// <summary>
        /// True only when a remembered user was found and the device was online during
        /// construction; OnStart reads it to decide whether to log in again.
        /// </summary>
        bool IsRememberMeChecked;
        private static ViewModelLocator _locator;


        /// <summary>
        /// Stored settings are prepared before the stored user is read, because an old-format
        /// settings record deletes that user and so forces the login page.
        /// </summary>
        public App()
        {
            InitializeComponent();
            InitializeAppPropertise();

            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // The locale is applied on every platform except Windows Phone, before any page is
            // created.
            if (Device.OS != TargetPlatform.WinPhone)
            {
                DependencyService.Get<ILocalize>().SetLocale();
            }

            // Devices below the JellyBean code get the incompatible page with no version data; the
            // early return also skips the subscriptions below, so none of those handlers run here.
            if (Device.OS == TargetPlatform.Android && !CheckSDKVersion())
            {
                MainPage = new NavigationPage(new VersionIncompatiblePage(null));
                return;
            }
            else
            {
                try
                {
                    Task.Delay(1000);
                    CurrentUserRepository CurrentUserRep = new CurrentUserRepository();
                    User user = CurrentUserRep.GetFirstOrDefault();
                    // A remembered user opens straight into the menu page; the token refresh is
                    // armed only when online, so an offline start keeps the stored token.
                    if (user != null && user.RememberMe)
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            IsRememberMeChecked = true;
                        }
                        MainPage = new RootPage();
                        Master = (RootPage)MainPage;
                       
                    }
                    else
                    {
                        MainPage = new NavigationPage(new LoginPage());
                    }
                }
                catch (Exception)
                {
                    // A failure while reading the stored user is reported as offline rather than
                    // rethrown, and the login page is shown.
                    MessagingCenter.Send("App", "ConnectionStatus", false);
                    MainPage = new NavigationPage(new LoginPage());
                }
            }
            //Subscribe CRM invalid User
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
            // The payload is treated as an Exception: a message containing "Invalid User." sends
            // the user to login and drops Master, and any other is logged. The spinner is hidden
            // in both cases.
            MessagingCenter.Subscribe<Object>(this, "CRM", exception =>
            {
                Exception e = exception as Exception;
                if (e.Message.Contains("Invalid User."))
                {
                    Master = null;
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                }
                else
                {
                    LogExceptionAsync(e);
                }

                HideLoading();
            });

            // Without a RootPage the error page replaces MainPage; with one it is pushed onto the
            // current detail stack and the side menu is closed.
            MessagingCenter.Subscribe<Object>(this, "ConnetionFailed", (sender) =>
            {
                if (Master == null)
                {
                    MainPage = new NavigationPage(new ConnectionError());
                }
                else
                {
                    Master.Detail.Navigation.PushAsync(new ConnectionError());
                    Master.IsPresented = false;
                }

                HideLoading();


            });
        }

        /// <summary>
        /// Returns true when offline or when the server's version equals
        /// AppConfiguration.AppVersion. On a mismatch it shows VersionIncompatiblePage with the
        /// server data and returns false. A null server result is reported as lost connection and
        /// also returns false.
        /// </summary>
        public static async Task<bool> CheckVersionValidAsync()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                CurrentVersionResult currentVersion = await GetCurrentAppVersionAsync(Device.OS.ToString());

                if (currentVersion != null)
                {
                    if (currentVersion.Version != AppConfiguration.AppVersion)
                    {
                        bool IsOnIncompatiblePage = false;
                        NavigationPage MainNavigation = Current.MainPage as NavigationPage;
                        if (MainNavigation != null)
                        {
                            // Compares type names so repeated checks do not stack a second
                            // incompatible page; only a NavigationPage is inspected, so under a
                            // RootPage the page is always replaced.
                            IsOnIncompatiblePage = MainNavigation.CurrentPage.GetType().Name == typeof(VersionIncompatiblePage).Name;
                        }

                        if (!IsOnIncompatiblePage)
                        {
                            Current.MainPage = new NavigationPage(new VersionIncompatiblePage(currentVersion));
                        }

                        return false;
                    }

                    return true;
                }
                else
                {
                    MessagingCenter.Send("App", "ConnectionStatus", false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the configured SDK level is below the JellyBean code.
        /// </summary>
        public bool CheckSDKVersion()
        {
            int min = Convert.ToInt32(AndroidVersionCodes.JellyBean);

            if (AppConfiguration.SDKVersion < min)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// With no settings row, inserts one for the production server with a MaxUploadDocumentSize
        /// of 20 and Version 1. With a Version 0 row, that row and the stored user are deleted
        /// synchronously, so such a device always starts at login. Being async void, the
        /// constructor resumes at the first await.
        /// </summary>
        private async void InitializeAppPropertise()
        {
            //Seeting URL to Prod
            string URL = Server.Production;

            ProfileSettingRepository ProfileSettingRep = new ProfileSettingRepository();

            ProfileSetting _ProfileSetting = ProfileSettingRep.GetFirstOrDefault();

           if (_ProfileSetting == null)
            {
                await ProfileSettingRep.insertDataAsync(new ProfileSetting
                {
                    WebApiLink = URL,
                    MaxUploadDocumentSize = 20,
                    Version = 1
                });
            }
            else
            {
                if (_ProfileSetting.Version == 0) //Old DB
                {
                    CurrentUserRepository CurrentUserRep = new CurrentUserRepository();
                    User user = CurrentUserRep.GetFirstOrDefault();
                    // Waited for, so the constructor reads the stored user only once it is gone.
                    ProfileSettingRep.deleteDataAsync(_ProfileSetting).Wait();
                    CurrentUserRep.deleteDataAsync(user).Wait();

                }
                
                await ProfileSettingRep.editDataAsync(_ProfileSetting);
            }

        }

        #region Dialogs

        /// <summary>
        /// Any exception from the dialog library is swallowed, so the spinner calls never break the
        /// caller's flow.
        /// </summary>
        public static void ShowLoading()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(AppResources.Loading_Text);
            }
            catch
            {
            }
        }

        public static void HideLoading()
        {
            try
            {
                UserDialogs.Instance.HideLoading();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts the alert to the UI thread and returns without waiting for it to be dismissed.
        /// </summary>
        public static void DisplayAlert(string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, message, AppResources.OK);
            });
        }

        /// <summary>
        /// A null SelectedDate opens on the current date; the choice or cancel arrives only through
        /// the callback.
        /// </summary>
        public static void DisplayDate(
         string Title,
         DateTime? SelectedDate,
         DateTime? MaximumDate,
         DateTime? MinimumDate,
         Action<DatePromptResult> result)
        {
            UserDialogs.Instance.DatePrompt(new DatePromptConfig
            {
                OkText = AppResources.OK,
                CancelText = AppResources.Cancel,
                MaximumDate = MaximumDate,
                MinimumDate = MinimumDate,
                SelectedDate = (SelectedDate == null) ? DateTime.Now : SelectedDate,
                IsCancellable = true,
                Title = Title,
                OnResult = result
            });
        }

        #endregion Dialogs

        #region Log

        /// <summary>
        /// Uses the remote logger when connected and stores locally when offline or when the
        /// service returns false. Example: online and Log returns true, so saveLogOffline is false
        /// and nothing is stored.
        /// </summary>
        public async void LogExceptionAsync(Exception ex)
        {
            bool saveLogOffline = true;
            if (CrossConnectivity.Current.IsConnected)
            {
                saveLogOffline = !await LoggerServiceManager.Log(ex);
            }

            if (saveLogOffline)
            {
                LoggerRepository loggerRepdb = new LoggerRepository();
                await loggerRepdb.LogOfflineAsync(ex);
            }
        }

        #endregion Log
        public static async Task<CurrentVersionResult> GetCurrentAppVersionAsync(String OS)
        {
            return await VersionServiceManager.GetCurrentVersionAsync(OS);
        }
        /// <summary>
        /// Rebroadcasts each change as a "ConnectionStatus" message carrying the new state.
        /// </summary>
        public void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            MessagingCenter.Send("App", "ConnectionStatus", e.IsConnected);
        }

        #region Locator

        public static ViewModelLocator Locator
        {
            get
            {
                return _locator ?? (_locator = new ViewModelLocator());
            }
        }

        #endregion Locator

        #region GetCurrentControl

        public static Page GetMainPage()
        {
            return Application.Current.MainPage;
        }

        #endregion GetCurrentControl
        #region Close app

        public static void Close()
        {
            DependencyService.Get<IGlobalMethods>().CloseApplication();
        }

        #endregion Close app

        #region Life Cycle
        /// <summary>
        /// Logs in again with the stored CSL and decrypted password; on success the token, save
        /// time and branch and country fields are written back and notifications are registered. A
        /// null or error response sends the user to login; an exception is reported as lost
        /// connection.
        /// </summary>
        protected override async void OnStart()
        {
            // if remember me, refresh the login token
            if (IsRememberMeChecked)
            {
                try
                {
                    App.ShowLoading();
                    CurrentUserRepository UserRep = new CurrentUserRepository();
                    User currentUser = UserRep.GetFirstOrDefault();
                    string passwordDecrypt = DependencyService.Get<IGlobalMethods>().Decript(currentUser.Password);

                    #region Login Service

                    ReceiveTokenDTO tokenObject = await LoginServiceManager.Login(currentUser.CSL, passwordDecrypt);

                    if (tokenObject != null && string.IsNullOrEmpty(tokenObject.ErrorMessage))
                    {
                        currentUser.Token = tokenObject.Token;
                        currentUser.Saved_Time = DateTime.Now;
                        currentUser.CurrentLoginBranch = tokenObject.CurrentLoginBranch;
                        currentUser.CurrentLoginCountry = tokenObject.CurrentLoginCountry;
                        currentUser.CurrentLoginBranchName = tokenObject.CurrentLoginBranchName;
                        await UserRep.editDataAsync(currentUser);
                        DependencyService.Get<INotification>().RegisterRemoteNotification();
                    }
                    else
                    {
                        Master = null;
                        MainPage = new NavigationPage(new LoginPage());
                    }
                    #endregion
                    HideLoading();
                }
                catch (Exception)
                {
                    MessagingCenter.Send("App", "ConnectionStatus", false);
                    HideLoading();
                }
            }
        }

        protected override void OnSleep()
        {
        }

        /// <summary>
        /// Each resume rechecks the version, which may swap in the incompatible page, then resets
        /// the badge; exceptions are ignored.
        /// </summary>
        protected override async void OnResume()
        {
            try
            {
                await CheckVersionValidAsync();
                DependencyService.Get<IGlobalMethods>().ResetNotificationBadge();
            }
            catch (Exception)
            {
            }
        }

        #endregion Life Cycle
    }
}
