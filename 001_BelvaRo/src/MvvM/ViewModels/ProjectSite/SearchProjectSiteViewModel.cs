/*
 * Backs a project-site search form. The constructor starts loading the site-status and customer
 * lists. Choosing a customer from its action sheet clears any chosen project, loads that
 * customer's projects and sets CheckIsEnable from the result. The search command gathers the typed
 * reference and site text and the chosen status, customer and project into a
 * ProjectSiteSearchModel and opens ProjectSiteListPage with it. Clearing resets every field and
 * picker caption but keeps the loaded lists, and only the search takes the tap lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BelvaRo.Base;
using BelvaRo.Helpers;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using Xamarin.Forms;
using BelvaRo.Resx;
using BelvaRo.MvvM.Models;

using Acr.UserDialogs;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models.ProjectSite;
using Newtonsoft.Json;
using BelvaRo.MvvM.Views.ProjectSite;
using BelvaRo.MvvM.Views.WorkOrder;
using BelvaRo.MvvM.ViewModels.WorkOrder;

namespace BelvaRo.MvvM.ViewModels.ProjectSite
{
    public class SearchProjectSiteViewModel : BaseViewModel, ITapLockMixin
    {
        /// <summary>
        /// State for ITapLockMixin, implemented explicitly so it stays off the view model's public
        /// members; SearchButton works it through AcquireTapLock and ReleaseTapLock.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        #region set-get variables

        string _Project_Site_Ref { get; set; }
        /// <summary>
        /// Bound text entry that stays null until something is typed; SearchButton sends an empty
        /// string in that case.
        /// </summary>
        public string Project_Site_Ref
        {
            get { return _Project_Site_Ref; }
            set
            {
                _Project_Site_Ref = value;
                RaisePropertyChanged(() => Project_Site_Ref);
            }
        }

        string _Site { get; set; }
        public string Site
        {
            get { return _Site; }
            set
            {
                _Site = value;
                RaisePropertyChanged(() => Site);
            }
        }

        string _Customer_Name = null;
        /// <summary>
        /// The caption shown on the customer picker, not the chosen customer; it holds the "select
        /// ..." placeholder until a customer is picked or the form is cleared.
        /// </summary>
        public string Customer_Name
        {
            get { return _Customer_Name; }
            set
            {
                _Customer_Name = value;

                RaisePropertyChanged(() => Customer_Name);
            }
        }

        string _Project_Name = null;
        public string Project_Name
        {
            get { return _Project_Name; }
            set
            {
                _Project_Name = value;

                RaisePropertyChanged(() => Project_Name);
            }
        }

        List<Project_Site_Status> _PickerDataProjectSiteStatus { get; set; }
        /// <summary>
        /// Filled once by BindSelectOptions and left null when the device was offline at
        /// construction.
        /// </summary>
        public List<Project_Site_Status> PickerDataProjectSiteStatus
        {
            get { return _PickerDataProjectSiteStatus; }
            set
            {
                _PickerDataProjectSiteStatus = value;

                RaisePropertyChanged(() => PickerDataProjectSiteStatus);
            }
        }

        Project_Site_Status _SelectPickerDataProjectSiteStatus { get; set; }
        public Project_Site_Status SelectPickerDataProjectSiteStatus
        {
            get { return _SelectPickerDataProjectSiteStatus; }
            set
            {
                _SelectPickerDataProjectSiteStatus = value;

                RaisePropertyChanged(() => SelectPickerDataProjectSiteStatus);
            }
        }

        List<Customer> _PickerDataCustomer { get; set; }
        /// <summary>
        /// Filled once by BindSelectOptions; the customer command returns early while this is null.
        /// </summary>
        public List<Customer> PickerDataCustomer
        {
            get { return _PickerDataCustomer; }
            set
            {
                _PickerDataCustomer = value;

                RaisePropertyChanged(() => PickerDataCustomer);
            }
        }

        Customer _SelectPickerDataCustomer { get; set; }
        public Customer SelectPickerDataCustomer
        {
            get { return _SelectPickerDataCustomer; }
            set
            {
                _SelectPickerDataCustomer = value;

                RaisePropertyChanged(() => SelectPickerDataCustomer);
            }
        }

        List<Project> _PickerDataProject { get; set; }
        /// <summary>
        /// Replaced by BindProjectbyCustomer each time a customer is chosen.
        /// </summary>
        public List<Project> PickerDataProject
        {
            get { return _PickerDataProject; }
            set
            {
                _PickerDataProject = value;

                RaisePropertyChanged(() => PickerDataProject);
            }
        }

        Project _SelectPickerDataProject { get; set; }
        public Project SelectPickerDataProject
        {
            get { return _SelectPickerDataProject; }
            set
            {
                _SelectPickerDataProject = value;

                RaisePropertyChanged(() => SelectPickerDataProject);
            }
        }

        bool _CheckIsEnable { get; set; }
        /// <summary>
        /// True only when the last project load for the chosen customer returned at least one
        /// project; for example, an empty list sets it false.
        /// </summary>
        public bool CheckIsEnable
        {
            get { return _CheckIsEnable; }
            set
            {
                _CheckIsEnable = value;

                RaisePropertyChanged(() => CheckIsEnable);
            }
        }
        #endregion

        #region Command
        public ICommand CustomerPickerSelectedIndexChanged
        {
            get
            {
                return new Command(async (item) =>
                {
                    // While the customer list is still loading or could not be read, the tap does
                    // nothing.
                    if (this.PickerDataCustomer == null)
                        return;
                    // The sheet lists customer names, so the result is the tapped name, the Cancel
                    // text, or null when dismissed.
                    var action = await Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select,
                                                                                       AppResources.Cancel,
                                                                                       null,
                                                                                       (from sp in this.PickerDataCustomer
                                                                                        select sp.Customer_Name).ToArray());

                    if (action != null && action != AppResources.Cancel)
                    {
                        // Matching is by name, so when two customers share a name the first one in
                        // the list is taken.
                        this.SelectPickerDataCustomer = this.PickerDataCustomer.Where(sp => sp.Customer_Name == action).FirstOrDefault();
                        this.Customer_Name = this.SelectPickerDataCustomer.Customer_Name;
                        this.SelectPickerDataProject = null;
                        this.Project_Name = AppResources.Picker_Select + " ...";
                        // Choosing a customer clears the project chosen before and reloads that
                        // customer's project list.
                        await BindProjectbyCustomer();
                    }
                });
            }
        }

        public ICommand ProjectPickerSelectedIndexChanged
        {
            get
            {
                return new Command(async (item) =>
                {
                    // Lists the projects loaded for the customer last chosen.
                    var action = await Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select,
                                                                                       AppResources.Cancel,
                                                                                       null,
                                                                                       (from sp in this.PickerDataProject
                                                                                        select sp.Project_Name).ToArray());

                    if (action != null && action != AppResources.Cancel)
                    {
                        // Matched by name like the customer picker, so the first project with the
                        // tapped name wins.
                        this.SelectPickerDataProject = this.PickerDataProject.Where(sp => sp.Project_Name == action).FirstOrDefault();
                        this.Project_Name = this.SelectPickerDataProject.Project_Name;
                    }
                });
            }
        }

        public ICommand CommandSearch
        {
            get
            {
                return new Command(async (item) =>
                {
                    await SearchButton();
                });
            }
        }

        public ICommand CommandClearSearch
        {
            get
            {
                return new Command(async (item) =>
                {
                    await ClearSelectedSearch();
                });
            }
        }

        #endregion
        public SearchProjectSiteViewModel()
        {
            this.CheckIsEnable = false;
            this.Customer_Name = AppResources.Picker_Select + " ...";
            this.Project_Name = AppResources.Picker_Select + " ...";

            BindSelectOptions();
        }
        private async Task<int> SearchButton()
        {
            // When the lock cannot be taken the whole search is skipped and the method still
            // returns 0.
            if (this.AcquireTapLock())
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    // The lock is released after the alert so a later tap can try again once
                    // connected.
                    await App.Master.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);

                    this.ReleaseTapLock();

                    return 0;
                }

                // Blank inputs become empty strings and missing choices become id 0 and an empty
                // name; with nothing chosen the model carries ids 0, 0, 0 and empty strings.
                string _Project_Site_Ref = this.Project_Site_Ref != null ? this.Project_Site_Ref : "";
                int _Project_Site_Status_ID = this.SelectPickerDataProjectSiteStatus != null ? this.SelectPickerDataProjectSiteStatus.SR_Project_Site_Status_Id : 0;
                int _Customer_ID = this.SelectPickerDataCustomer != null ? this.SelectPickerDataCustomer.Customer_ID : 0;
                int _Project_ID = this.SelectPickerDataProject != null ? this.SelectPickerDataProject.Project_ID : 0;
                string _Site = this.Site != null ? this.Site : "";
                string _Project_Site_Status_Name = this.SelectPickerDataProjectSiteStatus != null ? this.SelectPickerDataProjectSiteStatus.SR_Project_Site_Status_Name : "";
                string _Customer_Name = this.SelectPickerDataCustomer != null ? this.SelectPickerDataCustomer.Customer_Name : "";
                string _Project_Name = this.SelectPickerDataProject != null ? this.SelectPickerDataProject.Project_Name : "";

                // Names are carried alongside the ids so the list page can show what was searched
                // without looking them up again.
                var _data = new ProjectSiteSearchModel()
                {
                    Project_Site_Ref = _Project_Site_Ref,
                    Project_Site_Status_ID = _Project_Site_Status_ID,
                    Customer_ID = _Customer_ID,
                    Project_ID = _Project_ID,
                    Site = _Site,

                    Project_Site_Status_Name = _Project_Site_Status_Name,
                    Customer_Name = _Customer_Name,
                    Project_Name = _Project_Name
                };


                // Released before the push, so the lock is held only while the inputs are read.
                this.ReleaseTapLock();
                await Navigation.PushAsync(new ProjectSiteListPage(_data));
            }
            return 0;
        }

        private async Task<int> ClearSelectedSearch()
        {
            // Only the inputs and selections are reset; the loaded status, customer and project
            // lists stay, so the pickers work again without a reload.
            Project_Site_Ref = null;
            Site = null;
            SelectPickerDataProjectSiteStatus = null;
            SelectPickerDataCustomer = null;
            SelectPickerDataProject = null;
            CheckIsEnable = false;
            Customer_Name = AppResources.Picker_Select + " ...";
            Project_Name = AppResources.Picker_Select + " ...";

            return 0;
        }
        /// <summary>
        /// Run from the constructor as async void, so the constructor returns before either list is
        /// filled and IsBusy stays true while they load.
        /// </summary>
        private async void BindSelectOptions()
        {
            IsBusy = true;
            if (CrossConnectivity.Current.IsConnected)
            {
                // The statuses are awaited before the customers are requested, so the two loads
                // run one after the other; each result is taken from the finished task in a
                // continuation.
                await ProjectSiteServiceManager.ReadProjectSiteStatus().ContinueWith((a) =>
                {
                    PickerDataProjectSiteStatus = a.Result;
                });
                
                // Customers are filtered by the signed-in user's country id.
                await WorkOrderServiceManager.SearchWOCustomer(Authentication.CurrentUser.CountryId).ContinueWith((a) =>
                {
                    PickerDataCustomer = a.Result;
                });
            }
            else
            {
                // Busy is cleared before the alert is shown, and set false again after it at the
                // end of the method.
                IsBusy = false;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
            IsBusy = false;
        }
        /// <summary>
        /// Always returns 0 and does nothing when no customer is selected; the customer command
        /// calls it after setting the selection.
        /// </summary>
        public async Task<int> BindProjectbyCustomer()
        {
            if (SelectPickerDataCustomer != null)
            {
                IsBusy = true;
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Passes the customer id and the current user's id as strings, so the project
                    // list depends on both.
                    PickerDataProject = await WorkOrderServiceManager.SearchWOProject(SelectPickerDataCustomer.Customer_ID.ToString(), Authentication.CurrentUser.UserId.ToString());

                    if (PickerDataProject.Count > 0)
                    {
                        this.CheckIsEnable = true;
                    }
                    else
                    {
                        this.CheckIsEnable = false;
                    }
                }
                else
                {
                    // When offline the previous project list and CheckIsEnable are left as they
                    // were, though the chosen project was already cleared by the customer command.
                    IsBusy = false;
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                }
                IsBusy = false;
            }
            return 0;
        }
    }
}
