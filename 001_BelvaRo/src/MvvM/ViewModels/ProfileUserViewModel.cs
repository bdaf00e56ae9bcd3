/*
 * Backs the user profile screen: the constructor fills EmailLbl from CurrentUser.Email and wires
 * the two commands, and each property setter raises PropertyChanged so bound views refresh. Both
 * command handlers check connectivity and show the no-connection alert when the device is offline.
 * The back-button override asks for confirmation before closing the app.
 */
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Country;
using BelvaRo.MvvM.Views;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using GalaSoft.MvvmLight.Command;
using JWT;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Windows.Input;

using Xamarin.Forms;
using BelvaRo.Authentication;



namespace BelvaRo.MvvM.ViewModels
{
    public class ProfileUserViewModel : BaseViewModel
    {

        /// <summary>
        /// Backing value for CompanyName; nothing in this class assigns it, so it stays null until
        /// a caller sets the public property.
        /// </summary>
        string _CompanyName { get; set; }
        public string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                _CompanyName = value;
                RaisePropertyChanged(() => CompanyName);
            }
        }


        string _EmailLbl { get; set; }
        public string EmailLbl
        {
            get { return _EmailLbl; }
            set
            {
                _EmailLbl = value;
                RaisePropertyChanged(() => EmailLbl);
            }
        }


		public ICommand CommandChangePassword { get; set; }

		public ICommand CommandEmailNotication { get; set; }

        public ProfileUserViewModel()
        {

            // EmailLbl is read once at construction, so a later change to CurrentUser.Email shows
            // only if EmailLbl is set again.
            EmailLbl = CurrentUser.Email;
			CommandChangePassword = new Command(ChangePasswordClick);
			CommandEmailNotication = new Command(EmailNoticationClick);

        }

		          /// <summary>
        /// ChangePasswordClick
        /// </summary>
        private async void ChangePasswordClick()
        {
            if (!CrossConnectivity.Current.IsConnected)
                {

                    await Application.Current.MainPage.DisplayAlert(Resx.AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                }
		}

		
		    /// <summary>
        /// EmailNoticationClick
        /// </summary>
        private async void EmailNoticationClick()
        {
				
             if (!CrossConnectivity.Current.IsConnected)
                {

                    await Application.Current.MainPage.DisplayAlert(Resx.AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                }
		}
       
		        /// <summary>
		        /// Returns true at once to mark the back press as handled, so the platform does not
		        /// navigate back; the confirm dialog runs afterwards on the main thread.
		        /// </summary>
		        public override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
				 //Then exit
				   bool exit_confirm = await Application.Current.MainPage.DisplayAlert(Resx.AppResources.ATLASMessage, Resx.AppResources.ExitApp_Confirm,AppResources.Yes,AppResources.No);
                            // The app closes only on Android and only after the user confirms; on
                            // other platforms a yes answer leaves the app open.
                            if (exit_confirm && Device.OS == TargetPlatform.Android)
                                App.Close();
				
    			
    
            });


            return true;

        }
    }
}
