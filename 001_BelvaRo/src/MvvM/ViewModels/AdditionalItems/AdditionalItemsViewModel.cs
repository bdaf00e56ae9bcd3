/*
 * Shows and manages the additional items attached to one work order. On appearing, or when a true
 * "RefreshAdditionalItems" message arrives, LoadListView checks connectivity and fetches the items
 * and a validation object from AdditionalItemsServiceManger. It publishes them through properties
 * that raise change notifications, and EmptyValues marks an empty list. Adding an item navigates
 * to a search screen that carries the current work order. Deleting runs through a static command
 * that builds a fresh instance, asks for confirmation, calls the service, shows a message chosen
 * by the returned text, and broadcasts the refresh message so that subscribed instances reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using BelvaRo.MvvM.Models.AdditionalItems;
using BelvaRo.Extensions;

namespace BelvaRo.MvvM.ViewModels.AdditionalItems
{
    public class AdditionalItemsViewModel : Base.BaseViewModel, ITapLockMixin
    {
        #region Properties

        #region Private

        /// <summary>
        /// Set by LoadListView to true when the fetched list has no items and false otherwise; it
        /// keeps its default until the first online load.
        /// </summary>
        private bool _EmptyValues;
        private MvvM.Models.WorkOrderModel _CurrentWorkOrder;

        /// <summary>
        /// Replaced as a whole on each load rather than changed in place, so the notification in
        /// the public setter is what updates bound views.
        /// </summary>
        ObservableCollection<MvvM.Models.AdditionalItems.AdditionalItemsModel> _AdditionalItemsWorkOrder { get; set; }

        ValidAddAdditionalItems _ValidAdditionalItems { get; set; }

        #endregion

        #region Public

        /// <summary>
        /// Get the returned Additional Items Work Order
        /// </summary>
        public ObservableCollection<MvvM.Models.AdditionalItems.AdditionalItemsModel> AdditionalItemsWorkOrder
        {
            get
            {
                return _AdditionalItemsWorkOrder;
            }
            set
            {
                _AdditionalItemsWorkOrder = value;

                // Notify the property is changed
                RaisePropertyChanged(() => AdditionalItemsWorkOrder);
            }
        }

        /// <summary>
        /// Get the returned validation for adding Additional Items
        /// </summary>
        public ValidAddAdditionalItems ValidAdditionalItems
        {
            get
            {
                return _ValidAdditionalItems;
            }
            set
            {
                _ValidAdditionalItems = value;

                // Notify the property is changed
                RaisePropertyChanged(() => ValidAdditionalItems);
            }
        }

        /// <summary>
        /// State read and written by the AcquireTapLock and ReleaseTapLock calls in the commands
        /// below.
        /// </summary>
        public TapLockMixinVars TapLockMixinVars { get; set; }
        private bool isRefreshing { get; set; }

        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public bool EmptyValues
        {
            get
            {
                return _EmptyValues;
            }
            set
            {
                _EmptyValues = value;

                // Notify the property is changed
                RaisePropertyChanged(() => EmptyValues);
            }
        }

        /// <summary>
        /// Get or set the current work order
        /// </summary>
        private MvvM.Models.WorkOrderModel CurrentWorkOrder
        {
            get
            {
                return _CurrentWorkOrder;
            }
            set
            {
                _CurrentWorkOrder = value;

                // Notify the property is changed
                RaisePropertyChanged(() => CurrentWorkOrder);
            }
        }

        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor of the View Model
        /// </summary>
        public AdditionalItemsViewModel()
        { }

        /// <summary>
        /// Only this constructor stores a work order and subscribes to refreshes; the parameterless
        /// one leaves CurrentWorkOrder null, and LoadListView reads its PWO_ID.
        /// </summary>
        public AdditionalItemsViewModel(MvvM.Models.WorkOrderModel WorkOrder)
        {
            CurrentWorkOrder = WorkOrder;

            // Receives messages keyed "RefreshAdditionalItems" that have a string sender and a
            // bool payload, which matches the Send in OnTappedDeleteAdditionalItems; a false
            // payload is ignored.
            MessagingCenter.Subscribe<string, bool>(this, "RefreshAdditionalItems", (sender, RefreshAdditionalItem) =>
            {
                // Goes through OnAppearing, so a refresh runs base.OnAppearing as well as
                // LoadListView.
                if (RefreshAdditionalItem) OnAppearing();
            });
        }

        #endregion

        #region Commands

        /// <summary>
        /// Command to Add additional items
        /// </summary>
        public Command AddAdditionalItems_Command
        {
            get
            {
                // A new Command object is built on each read of this property.
                return new Command(async () =>
                {
                    // A tap that arrives while the lock is held is dropped; the lock is released
                    // only after PushAsync has completed, which blocks double navigation.
                    if (this.AcquireTapLock())
                    {
                        // Pass the work order model into the screen to send the work order ID
                        await Navigation.PushAsync(new MvvM.Views.AdditionalItems.SearchAdditionalItemsView(CurrentWorkOrder));

                        this.ReleaseTapLock();
                    }
                });
            }
        }

        /// <summary>
        /// Command when click in an item
        /// </summary>
        public Command ItemClick
        {
            get
            {
                return new Command<Object>(async (item) =>
                {
                    if (this.AcquireTapLock())
                    {
                        // A null item releases the lock and returns.
                        if (item == null)
                        {
                            this.ReleaseTapLock();
                            return;
                        }

                        item = null;

                        this.ReleaseTapLock();
                    }
                });
            }
        }

        /// <summary>
        /// Refresh the List view to query the updated information
        /// </summary>
        public Command AdditionalItemsListView_Refreshing
        {
            get
            {
                return new Command(() =>
                {
                    // LoadListView is async void, so this call returns at its first await and
                    // IsRefreshing goes back to false while the fetch continues; IsBusy is what
                    // stays set until the data arrives.
                    IsRefreshing = true;
                    LoadListView();
                    IsRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Command to call the method to Delete an Additional Items
        /// </summary>
        public static Command DeleteAdditionalItems_Clicked
        {
            get
            {
                // Static so a row can bind to it without a view model instance; the item must be
                // an AdditionalItemsModel or the cast below throws.
                return new Command((item) =>
                {
                    if (item == null) return;

                    // This instance has no work order and no subscription. Deletion uses only the
                    // item's own PWO_ID and PWO_AdditionalItems_ID, and the visible list reloads
                    // through the refresh message rather than through this object.
                    AdditionalItemsViewModel obj = new AdditionalItemsViewModel();               

                    var AdditionalItem = (MvvM.Models.AdditionalItems.AdditionalItemsModel)item;

                    obj.OnTappedDeleteAdditionalItems(AdditionalItem);
                });
            }
        }

        #endregion

        #region Task/Tap implementation methods

        /// <summary>
        /// Set the parameters to send to service manager 
        /// to get the additional items list
        /// </summary>
        public async void LoadListView()
        {
            // Starts empty so that Count and the conversion below always have a list to work on
            // after the online path.
            var result2 = new List<AdditionalItemsModel>();
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;

                // The two service calls run one after the other: first the items for the work
                // order, then the validation keyed by the current user's GroupType, GroupID and
                // CountryId plus the same work order id.
                result2 = await AdditionalItemsServiceManger.GetAdditionalItems(CurrentWorkOrder.PWO_ID.ToString());
                ValidAdditionalItems = await AdditionalItemsServiceManger.ValidAdditionalItems(Authentication.CurrentUser.GroupType,
                                                                                                Authentication.CurrentUser.GroupID,
                                                                                                Authentication.CurrentUser.CountryId,
                                                                                                CurrentWorkOrder.PWO_ID.ToString());
              


                // For example, zero items gives an empty collection and EmptyValues true, and
                // three items give a three-entry collection and EmptyValues false.
                AdditionalItemsWorkOrder = result2.ToObservableCollection();

                if (result2.Count < 1)
                {
                    EmptyValues = true;

                }
                else
                {
                    EmptyValues = false;
                }

                // IsBusy is cleared only on this path; when offline, the alert is shown without
                // changing IsBusy or the list, so the earlier contents stay on screen.
                IsBusy = false;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }

        /// <summary>
        /// Remove the selected additional item
        /// </summary>
        /// <param name="AdditionalItem"></param>
        private async void OnTappedDeleteAdditionalItems(MvvM.Models.AdditionalItems.AdditionalItemsModel AdditionalItem)
        {
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                {
                    // With accept and cancel buttons, DisplayAlert returns true for OK and false
                    // for Cancel.
                    var answer = await Application.Current.MainPage.DisplayAlert(AppResources.Confirmation, AppResources.Confirm_Delete_Additional_Item, AppResources.OK, AppResources.Cancel);

                    if (answer)
                    {
                        IsBusy = true;

                        // Delete the additional item
                        var result = await AdditionalItemsServiceManger.DeleteAdditionalItem(Authentication.CurrentUser.UserId.ToString(), AdditionalItem.PWO_ID.ToString(),
                                                                                                                            AdditionalItem.PWO_AdditionalItems_ID.ToString());

                        IsBusy = false;

                        // Comparisons use ToLower, so "Deleted" or "DELETED" both match here; text
                        // that matches none of the three branches shows no message but still
                        // reaches the refresh broadcast.
                        if (result.ToLower() == "deleted")
                        {
                            
                            await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.Delete_Additional_Item, AppResources.OK);
                        }
                        else if (result.ToLower() == "not deleted")
                        {
                           
                            await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NotDeleted, AppResources.OK);
                        }
                        else if (result.ToLower() == "work order rfs")
                        {
                           
                            await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.WorkOrderRFS, AppResources.OK);
                        }

                       
                    }
                    else
                    {
                        // Cancel leaves before the broadcast, so the list is not reloaded.
                        return;
                    }

                    // Every view model subscribed to this key receives it, including the one
                    // showing the list, which then calls OnAppearing and reloads.
                    MessagingCenter.Send("AdditionalItemsView", "RefreshAdditionalItems", true);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Overriden method when open the page
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();

            // Each appearance fetches fresh data from the service, so returning from the search
            // screen shows any newly added items.
            LoadListView();
        }
        #endregion
    }
}
