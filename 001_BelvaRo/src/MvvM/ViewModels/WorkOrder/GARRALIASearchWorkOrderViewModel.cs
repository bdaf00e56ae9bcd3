/*
 * A search form for work orders that turns picker choices and free-text fields into a SearchSDTWO
 * object and opens a WorkOrderListPage with it. The constructor sets placeholder labels and starts
 * an async load without waiting for it. That load fills the fixed category and SRM lists locally
 * and fetches the status, supplier and customer lists from WorkOrderServiceManager. Each picker
 * command shows an action sheet of names and maps the chosen name back to its object. Picking a
 * customer reloads the projects for that customer. Clearing resets every selection but keeps the
 * loaded lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using Plugin.Connectivity;
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Views;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using BelvaRo.Extensions;
using System.Collections.ObjectModel;

namespace BelvaRo.MvvM.ViewModels.WorkOrder
{
    public class GARRALIASearchWorkOrderViewModel : BaseViewModel, ITapLockMixin
    {
        #region Variables
        /// <summary>
        /// Backing text for the supplier, customer and project picker labels. Each holds the
        /// placeholder "Picker_Select ..." until a choice is made or the form is cleared.
        /// </summary>
        private string _Supplier_Name;
        private string _Customer_Name;
        private string _Project_Name;

        /// <summary>
        /// Holds the state that AcquireTapLock and ReleaseTapLock work on in SearchButton, so a
        /// second tap cannot run the search while one is in progress.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        /// <summary>
        /// Backing members here are auto-properties, not fields. Every public setter raises
        /// PropertyChanged on each assignment, even when the value has not changed.
        /// </summary>
        string _WO_Ref { get; set; }
        /// <summary>
        /// Free-text work order reference. SearchButton sends "" when it is null, which it is after
        /// a clear.
        /// </summary>
        public string WO_Ref
        {
            get { return _WO_Ref; }
            set
            {
                _WO_Ref = value;
                RaisePropertyChanged(() => WO_Ref);
            }
        }
        string _SiteA { get; set; }
        public string SiteA
        {
            get { return _SiteA; }
            set
            {
                _SiteA = value;
                RaisePropertyChanged(() => SiteA);
            }
        }
        string _SiteB { get; set; }
        public string SiteB
        {
            get { return _SiteB; }
            set
            {
                _SiteB = value;
                RaisePropertyChanged(() => SiteB);
            }
        }
        /// <summary>
        /// Filled locally in BindPickerWOCategory with the three categories numbered 1 to 3. The
        /// search sends Category_Name, not Category_ID.
        /// </summary>
        ObservableCollection<WO_Category> _PickerDataGetWOCategory { get; set; }
        public ObservableCollection<WO_Category> PickerDataGetWOCategory
        {
            get { return _PickerDataGetWOCategory; }
            set
            {
                _PickerDataGetWOCategory = value;
                RaisePropertyChanged(() => PickerDataGetWOCategory);
            }
        }
        /// <summary>
        /// Null means no category was chosen, and CategoryWO is then sent as "".
        /// </summary>
        WO_Category _SelectPickerDataGetWOCategory { get; set; }
        public WO_Category SelectPickerDataGetWOCategory
        {
            get { return _SelectPickerDataGetWOCategory; }
            set
            {
                _SelectPickerDataGetWOCategory = value;
                RaisePropertyChanged(() => SelectPickerDataGetWOCategory);
            }
        }
        /// <summary>
        /// Filled from WorkOrderServiceManager.SearchWOStatus during the initial load. It stays
        /// null if the device was offline at construction.
        /// </summary>
        List<WO_Status> _PickerDataGetWOStatus { get; set; }
        public List<WO_Status> PickerDataGetWOStatus
        {
            get { return _PickerDataGetWOStatus; }
            set
            {
                _PickerDataGetWOStatus = value;
                RaisePropertyChanged(() => PickerDataGetWOStatus);
            }
        }
        /// <summary>
        /// When null, the search sends PWO_Status_ID 0 and PWO_Status_Name "".
        /// </summary>
        WO_Status _SelectPickerDataGetWOStatus { get; set; }
        public WO_Status SelectPickerDataGetWOStatus
        {
            get { return _SelectPickerDataGetWOStatus; }
            set
            {
                _SelectPickerDataGetWOStatus = value;
                RaisePropertyChanged(() => SelectPickerDataGetWOStatus);
            }
        }
        /// <summary>
        /// Suppliers for the current user's login branch. PickSuppliers does nothing while this is
        /// null or empty.
        /// </summary>
        List<Supplier> _PickerDataSupplier { get; set; }
        public List<Supplier> PickerDataSupplier
        {
            get { return _PickerDataSupplier; }
            set
            {
                _PickerDataSupplier = value;
                RaisePropertyChanged(() => PickerDataSupplier);
            }
        }
        Supplier _SelectPickerDataSupplier { get; set; }
        public Supplier SelectPickerDataSupplier
        {
            get { return _SelectPickerDataSupplier; }
            set
            {
                _SelectPickerDataSupplier = value;
                RaisePropertyChanged(() => SelectPickerDataSupplier);
            }
        }
        /// <summary>
        /// Display text only. The search reads SelectPickerDataSupplier, not this label.
        /// </summary>
        public string Supplier_Name
        {
            get { return _Supplier_Name; }
            set
            {
                _Supplier_Name = value;
                RaisePropertyChanged(() => Supplier_Name);
            }
        }
        /// <summary>
        /// Customers for the current user's CountryId, loaded once when the view model is created.
        /// </summary>
        List<Customer> _PickerDataCustomer { get; set; }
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
        public string Customer_Name
        {
            get { return _Customer_Name; }
            set
            {
                _Customer_Name = value;
                RaisePropertyChanged(() => Customer_Name);
            }
        }
        /// <summary>
        /// Null until the first customer is chosen. After that it holds the projects returned for
        /// the most recent customer.
        /// </summary>
        List<Project> _PickerDataProject { get; set; }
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

        /// <summary>
        /// Set to true only when the last project load for a customer returned at least one
        /// project. It is reset to false by a clear or by an empty result.
        /// </summary>
        bool _CheckIsEnable { get; set; }
        public bool CheckIsEnable
        {
            get { return _CheckIsEnable; }
            set
            {
                _CheckIsEnable = value;
                RaisePropertyChanged(() => CheckIsEnable);
            }
        }
        public string Project_Name
        {
            get { return _Project_Name; }
            set
            {
                _Project_Name = value;
                RaisePropertyChanged(() => Project_Name);
            }
        }
        /// <summary>
        /// Fixed options with ID 0 All, 1 SRM and 2 NonSRM. The search sends the chosen ID as a
        /// string, or "0" when nothing is chosen, so "All" and no choice send the same value.
        /// </summary>
        List<PickerDictionary> _PickerDataSRM { get; set; }
        public List<PickerDictionary> PickerDataSRM
        {
            get { return _PickerDataSRM; }
            set
            {
                _PickerDataSRM = value;
                RaisePropertyChanged(() => PickerDataSRM);
            }
        }
        PickerDictionary _SelectPickerDataSRM { get; set; }
        public PickerDictionary SelectPickerDataSRM
        {
            get { return _SelectPickerDataSRM; }
            set
            {
                _SelectPickerDataSRM = value;
                RaisePropertyChanged(() => SelectPickerDataSRM);
            }
        }
        #endregion

        #region Binding Commands
        /// <summary>
        /// Builds an action sheet from the supplier names and maps the tapped name back to its
        /// Supplier. Cancel, or a dismissal that returns null, leaves the current choice unchanged.
        /// </summary>
        public System.Windows.Input.ICommand PickSuppliers
        {
            get
            {
                return new Command(async () =>
                {
                    if (PickerDataSupplier == null || PickerDataSupplier.Count == 0)
                        return;

                    var items = PickerDataSupplier.Select(sp => sp.Supplier_Name).ToArray();
                    var action = await Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select, AppResources.Cancel, null, items);
                    if (action != null && action != AppResources.Cancel)
                    {
                        // The lookup is by name, so when two suppliers share a name, the first one
                        // in the list is chosen.
                        SelectPickerDataSupplier = PickerDataSupplier.Where(sp => sp.Supplier_Name == action).FirstOrDefault();
                        Supplier_Name = SelectPickerDataSupplier.Supplier_Name;
                    }
                });
            }
        }
        public System.Windows.Input.ICommand CustomerPickerSelectedIndexChanged
        {
            get
            {
                // Works the same way as PickSuppliers but over customers. The command parameter is
                // not read.
                return new Command<object>(async item =>
                {
                    if (PickerDataCustomer == null || PickerDataCustomer.Count == 0)
                        return;

                    var items = PickerDataCustomer.Select(sp => sp.Customer_Name).ToArray();
                    var action = await Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select, AppResources.Cancel, null, items);
                    if (action != null && action != AppResources.Cancel)
                    {
                        SelectPickerDataCustomer = PickerDataCustomer.Where(sp => sp.Customer_Name == action).FirstOrDefault();
                        Customer_Name = SelectPickerDataCustomer.Customer_Name;
                        // Clearing the project before the reload keeps the search from sending a
                        // project that belongs to the previously chosen customer, even if the
                        // reload then fails offline.
                        SelectPickerDataProject = null;
                        Project_Name = AppResources.Picker_Select + " ...";

                        // Choosing a customer clears the project chosen before, reloads the project
                        // list for that customer and sets CheckIsEnable from the result.
                        await BindProjectbyCustomer();
                    }
                });
            }
        }
        public System.Windows.Input.ICommand ProjectPickerSelectedIndexChanged
        {
            get
            {
                // Works the same way as the customer picker. It returns silently while no customer
                // has been chosen, because the project list is still null then.
                return new Command<object>(async item =>
                {
                    if (PickerDataProject == null || PickerDataProject.Count == 0)
                        return;

                    var items = PickerDataProject.Select(sp => sp.Project_Name).ToArray();
                    var action = await Application.Current.MainPage.DisplayActionSheet(AppResources.Picker_Select, AppResources.Cancel, null, items);
                    if (action != null && action != AppResources.Cancel)
                    {
                        SelectPickerDataProject = PickerDataProject.Where(sp => sp.Project_Name == action).FirstOrDefault();
                        Project_Name = SelectPickerDataProject.Project_Name;
                    }
                });
            }
        }
        /// <summary>
        /// Runs SearchButton. The tap lock inside it handles repeated taps.
        /// </summary>
        public System.Windows.Input.ICommand CommandSearch
        {
            get
            {
                return new Command<object>(async item =>
                {
                    await SearchButton();
                });
            }
        }
        /// <summary>
        /// Runs ClearSelectedSearch, which needs neither a connection nor the tap lock.
        /// </summary>
        public System.Windows.Input.ICommand CommandClearSearch
        {
            get
            {
                return new Command<object>(async item =>
                {
                    await ClearSelectedSearch();
                });
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Placeholder labels are set before the load starts. The load is async void, so the
        /// constructor returns before any list arrives, and the picker commands stay inert until
        /// their lists are filled.
        /// </summary>
        public GARRALIASearchWorkOrderViewModel()
        {
            CheckIsEnable = false;
            Supplier_Name = AppResources.Picker_Select + " ...";
            Customer_Name = AppResources.Picker_Select + " ...";
            Project_Name = AppResources.Picker_Select + " ...";

            GARRALIASearchWorkOrderViewModelBind();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Builds the SRM and category option lists inside Task.Run and assigns them to the bound
        /// properties. The int result is always 0.
        /// </summary>
        private async Task<int> BindPickerWOCategory()
        {
            return await Task.Run(() =>
            {
                PickerDataSRM = new List<PickerDictionary>
                {
                    new PickerDictionary{ ID = 0, Name = AppResources.All },
                    new PickerDictionary{ ID = 1, Name = AppResources.SRM },
                    new PickerDictionary{ ID = 2, Name = AppResources.NonSRM }
                };

                var categories = new ObservableCollection<WO_Category>();
                categories.Add(new WO_Category { Category_ID = 1, Category_Name = AppResources.WO_Category_Normal });
                categories.Add(new WO_Category { Category_ID = 2, Category_Name = AppResources.WO_Category_Child });
                categories.Add(new WO_Category { Category_ID = 3, Category_Name = AppResources.WO_Category_Parent });
                // Assigning the finished collection in one step raises a single change
                // notification, instead of one per added item.
                PickerDataGetWOCategory = categories;
                return 0;
            });
        }

        #region Buttons
        /// <summary>
        /// Returns 0 at once when the tap lock is already held. When offline, it shows an alert and
        /// releases the lock before returning, so the next tap can try again.
        /// </summary>
        private async Task<int> SearchButton()
        {
            if (this.AcquireTapLock())
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await App.Master.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                    this.ReleaseTapLock();
                    return 0;
                }

                // Unset fields become 0 or "". For example, with only customer 12 chosen, this
                // sends Customer_ID 12, Supplier_ID 0, Project_ID 0, empty strings and SRM "0".
                SearchSDTWO search = new SearchSDTWO()
                {
                    WO_Ref = WO_Ref != null ? WO_Ref : "",
                    CategoryWO = SelectPickerDataGetWOCategory == null ? "" : SelectPickerDataGetWOCategory.Category_Name,
                    PWO_Status_ID = SelectPickerDataGetWOStatus != null ? SelectPickerDataGetWOStatus.WO_Status_ID : 0,
                    Supplier_ID = SelectPickerDataSupplier != null ? SelectPickerDataSupplier.Supplier_ID : 0,
                    Customer_ID = SelectPickerDataCustomer != null ? SelectPickerDataCustomer.Customer_ID : 0,
                    Project_ID = SelectPickerDataProject != null ? SelectPickerDataProject.Project_ID : 0,
                    SiteA = SiteA != null ? SiteA : "",
                    SiteB = SiteB != null ? SiteB : "",
                    PWO_Status_Name = SelectPickerDataGetWOStatus != null ? SelectPickerDataGetWOStatus.WO_Status_Name : "",
                    Supplier_Name = SelectPickerDataSupplier != null ? SelectPickerDataSupplier.Supplier_Name : "",
                    Customer_Name = SelectPickerDataCustomer != null ? SelectPickerDataCustomer.Customer_Name : "",
                    Project_Name = SelectPickerDataProject != null ? SelectPickerDataProject.Project_Name : "",
                    SRM = SelectPickerDataSRM == null ? "0" : SelectPickerDataSRM.ID.ToString()
                };

                // The lock is released before the page is pushed, so the search can run again
                // after the user returns from the results list.
                this.ReleaseTapLock();
                await Navigation.PushAsync(new WorkOrderListPage(search,0,""));
            }

            return 0;
        }
        /// <summary>
        /// Resets the entered values and selections and restores the placeholder labels. The loaded
        /// lists, including the last project list, are kept. The result is always 0.
        /// </summary>
        private async Task<int> ClearSelectedSearch()
        {
            WO_Ref = null;
            SelectPickerDataGetWOCategory = null;
            SiteA = null;
            SiteB = null;
            SelectPickerDataGetWOStatus = null;
            SelectPickerDataSupplier = null;
            SelectPickerDataCustomer = null;
            SelectPickerDataProject = null;
            CheckIsEnable = false;
            SelectPickerDataSRM = null;
            Supplier_Name = AppResources.Picker_Select + " ...";
            Customer_Name = AppResources.Picker_Select + " ...";
            Project_Name = AppResources.Picker_Select + " ...";
            return 0;
        }
        #endregion

        #region Services
        /// <summary>
        /// Sets IsBusy while it loads, in order: the local lists, then status, then suppliers, then
        /// customers. Each call is awaited before the next one starts. When offline, it only shows
        /// an alert, and every server-backed list stays null.
        /// </summary>
        async void GARRALIASearchWorkOrderViewModelBind()
        {
            IsBusy = true;
            if (CrossConnectivity.Current.IsConnected)
            {
                await BindPickerWOCategory();

                // ContinueWith assigns x.Result after the service task finishes. The outer await
                // waits for that continuation too.
                await WorkOrderServiceManager.SearchWOStatus().ContinueWith(x =>
                {
                    PickerDataGetWOStatus = x.Result;
                });

                // Suppliers are requested per login branch, while customers below are requested
                // per country.
                await WorkOrderServiceManager.SearchWOSupplier(Authentication.CurrentUser.CurrentLoginBranch).ContinueWith(x =>
                {
                    PickerDataSupplier = x.Result;
                });

                await WorkOrderServiceManager.SearchWOCustomer(Authentication.CurrentUser.CountryId).ContinueWith(x =>
                {
                    PickerDataCustomer = x.Result;
                });
            }
            else
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Does nothing and returns 0 when no customer is chosen. Otherwise it requests the
        /// projects for the chosen Customer_ID and the current UserId, both passed as strings, and
        /// sets CheckIsEnable from the count.
        /// </summary>
        public async Task<int> BindProjectbyCustomer()
        {
            if (SelectPickerDataCustomer != null)
            {
                IsBusy = true;
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The project list is replaced as a whole, so earlier projects from another
                    // customer do not remain in the list.
                    PickerDataProject = await WorkOrderServiceManager.SearchWOProject(SelectPickerDataCustomer.Customer_ID.ToString(), Authentication.CurrentUser.UserId.ToString());
                    if (PickerDataProject.Count > 0)
                    {
                        CheckIsEnable = true;
                    }
                    else
                    {
                        CheckIsEnable = false;
                    }
                }
                else
                {
                    // When offline, the alert is shown and PickerDataProject and CheckIsEnable
                    // keep their earlier values, even though the caller has already cleared the
                    // project selection.
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                }
                IsBusy = false;
            }
            return 0;
        }
        #endregion

        #endregion
    }
}
