/*
 * Lets the user change the service of one contingency. The constructor sets the picker placeholder
 * and starts loading the list of services for the current user's country. The picker command shows
 * that list as an action sheet and stores the chosen entry. The update command sends the entry's
 * Service_ID and the stored SR ID to ContingencyServiceManger.UpdateEditContingency. On a
 * "success" reply it sends RefreshContingencyEdit, so ContingencyDetailsViewModel can swap in the
 * new service, then pops the page. Loading and updating both need a network connection and show an
 * alert without one.
 */
using System;
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Contingency
{
    public class EditContingencyViewModel : BaseViewModel
    {
        #region Variables

        private string _SR_WO_Contingency_Service_ID;

        public string SR_WO_Contingency_Service_ID
        {
            get { return _SR_WO_Contingency_Service_ID; }
            set { _SR_WO_Contingency_Service_ID = value; RaisePropertyChanged(() => SR_WO_Contingency_Service_ID); }
        }


        /// <summary>
        /// Holds the contingency's current service name from the model. RequestContingencyService
        /// holds the picker label instead, which starts as the placeholder.
        /// </summary>
        private string _Request_Contingency_Service;

        public string Request_Contingency_Service
        {
            get { return _Request_Contingency_Service; }
            set { _Request_Contingency_Service = value; RaisePropertyChanged(() => Request_Contingency_Service); }
        }


        private List<GetServiceContingency> _PickerRequestContingencyService;

        public List<GetServiceContingency> PickerRequestContingencyService
        {
            get { return _PickerRequestContingencyService; }
            set { _PickerRequestContingencyService = value; RaisePropertyChanged(() => PickerRequestContingencyService); }
        }

        private GetServiceContingency _SelectPickerRequestContingencyService;

        public GetServiceContingency SelectPickerRequestContingencyService
        {
            get { return _SelectPickerRequestContingencyService; }
            set { _SelectPickerRequestContingencyService = value; RaisePropertyChanged(() => SelectPickerRequestContingencyService); }
        }



        private string _RequestContingencyService;

        public string RequestContingencyService
        {
            get { return _RequestContingencyService; }
            set { _RequestContingencyService = value; RaisePropertyChanged(() => RequestContingencyService); }
        }

        private string _Service_Code;

        public string Service_Code
        {
            get { return _Service_Code; }
            set { _Service_Code = value; RaisePropertyChanged(() => Service_Code); }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// EditContingency is async void and not awaited, so the constructor returns before the
        /// service list arrives. Until then the list is null and the picker command does nothing.
        /// </summary>
        public EditContingencyViewModel(ContingencyModel Contingency)
        {
            RequestContingencyService = AppResources.Picker_Select + " ...";
            EditContingency(Contingency);
        }
        #endregion

        #region Tap Commands

        public Command EditRequestContingencyService
        {
            get
            {
                return new Command((item) =>
                {
                    UpdateEditContingency(); 
                });
            }
        }


        public Command RequestContingencyServicePickerSelectedIndexChanged
        {
            get
            {
                return new Command((item) =>
                {
                    ChooseRequestContingencyService();
                });
            }
        }

        #endregion

        #region Choose Item

        /// <summary>
        /// The list and SR_WO_Contingency_Service_ID are set only on the connected path, after the
        /// load completes. Offline, both stay null.
        /// </summary>
        private async void EditContingency(ContingencyModel   Contingency)
        {
            Request_Contingency_Service = Contingency.Contingency_SERVICE;
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;
                PickerRequestContingencyService = await ContingencyServiceManger.GetServiceContingency(Authentication.CurrentUser.CountryId);
                SR_WO_Contingency_Service_ID = Contingency.SR_WO_Contingency_SERVICE_ID;
                IsBusy = false;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }

        private async void ChooseRequestContingencyService()
        {
            // While the service list is missing (offline, or not loaded yet), the tap does nothing.
            if (PickerRequestContingencyService == null)
                return;
            // Cleared before the sheet opens, so a cancelled pick leaves no selection and a later
            // update shows the validation message.
            SelectPickerRequestContingencyService = null;

            string[] PickerRequestContingencyServices = PickerRequestContingencyService.Select(sp => sp.Service_Name).ToArray();
            string action = await Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select, AppResources.Cancel, null, PickerRequestContingencyServices);
            // DisplayActionSheet returns null when dismissed and the cancel text when Cancel is
            // tapped. Both reset the label to the placeholder.
            if (action != null && action != AppResources.Cancel)
            {
                // Matched by name, so if two services share a name, the first one in the list is
                // taken.
                SelectPickerRequestContingencyService = PickerRequestContingencyService.Where(sp => sp.Service_Name == action).FirstOrDefault();
                RequestContingencyService = SelectPickerRequestContingencyService.Service_Name;
                Service_Code = SelectPickerRequestContingencyService.Service_Code;
               
            }
            else { RequestContingencyService = AppResources.Picker_Select + " ..."; }
              
        }
        #endregion

        #region Update Item
        private async void UpdateEditContingency()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // A null selection and a Service_ID of 0 both count as no choice and show the
                // validation alert.
                if (SelectPickerRequestContingencyService != null && SelectPickerRequestContingencyService.Service_ID!=0  )
                {
                    IsBusy = true;
                    string Response = await ContingencyServiceManger.UpdateEditContingency(SelectPickerRequestContingencyService.Service_ID.ToString(),SR_WO_Contingency_Service_ID);
                    IsBusy = false;
                    // The reply is compared to "success" ignoring case. Any other reply text is
                    // shown to the user as the message, and the page stays open.
                    if (Response.ToLower() == "success")
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.Success, AppResources.OK);
                        string Services = "true" + "," + SelectPickerRequestContingencyService.Service_Name + "," + SelectPickerRequestContingencyService.Service_ID.ToString();
                        // Sent before PopAsync, so the details page has its new model by the time
                        // it reappears.
                        MessagingCenter.Send<string, String>("ContingencyDetailsViewModel", "RefreshContingencyEdit", Services);
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, Response, AppResources.OK);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ValidationContingency, AppResources.OK);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }

        #endregion
    }
}
