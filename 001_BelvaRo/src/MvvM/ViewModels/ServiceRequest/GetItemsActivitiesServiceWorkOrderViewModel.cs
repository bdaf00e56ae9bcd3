/*
 * Shows the items of one service-slip activity. The constructor copies the slip and service names
 * for display, then starts loading items by the activity's Project_Services_Slips_ID without
 * awaiting. ItemsWorkOrder, EmptyValues and IsBusy therefore change only when the call returns,
 * and pull-to-refresh repeats the same load. Tapping an item opens no page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Command;
using Acr.UserDialogs;
using Plugin.Connectivity;
using BelvaRo.Resx;
using BelvaRo.Base;
using BelvaRo.MvvM.Models.ServiceRequest;
using BelvaRo.ServiceManager;
using BelvaRo.Extensions;

namespace BelvaRo.MvvM.ViewModels.ServiceRequest
{
    public class GetItemsActivitiesServiceWorkOrderViewModel : BaseViewModel , ITapLockMixin
    {
        /// <summary>
        /// Holds the tap-lock state that ItemClick reads and changes through the lock extension
        /// calls.
        /// </summary>
        public TapLockMixinVars TapLockMixinVars { get; set; }

        List<ItemsWorkOrder> _ItemsWorkOrder;
        public List<ItemsWorkOrder> ItemsWorkOrder
        {
            get { return _ItemsWorkOrder; }
            set { _ItemsWorkOrder = value; RaisePropertyChanged(() => ItemsWorkOrder); }
        }
        ActivitiesWorkOrder _ActivitiesWorkOrder;
        public ActivitiesWorkOrder ActivitiesWorkOrder
        {
            get { return _ActivitiesWorkOrder; }
            set { _ActivitiesWorkOrder = value; RaisePropertyChanged(() => ActivitiesWorkOrder); }
        }

        bool isRefreshing;
        public bool IsRefreshing
        {
            set { isRefreshing = value; RaisePropertyChanged(() => IsRefreshing); }
            get { return isRefreshing; }
        }
        /// <summary>
        /// Set to true when the load returns null or no items, so the view can show its empty
        /// state.
        /// </summary>
        bool _EmptyValues;
        public bool EmptyValues
        {
            get { return _EmptyValues; }
            set { _EmptyValues = value; RaisePropertyChanged(() => EmptyValues); }
        }
        string _Service_slip_Name;
        public string Service_slip_Name
        {
            get { return _Service_slip_Name; }
            set { _Service_slip_Name = value; RaisePropertyChanged(() => Service_slip_Name); }
        }
        string _GServices_Name;
        public string GServices_Name
        {
            get { return _GServices_Name; }
            set { _GServices_Name = value; RaisePropertyChanged(() => GServices_Name); }
        }
        async void ViewGetItemsActivitiesServiceWorkOrder()
        {
            // Without a connection no request is sent, the existing list stays and only an alert
            // is shown.
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;
                // The slip ID is converted to its string form, so an ID of 7 is sent as "7".
                var result = await ServiceRequestServiceManger.GetItemsActivitiesServiceWorkOrder(ActivitiesWorkOrder.Project_Services_Slips_ID.ToString());
                ItemsWorkOrder = result;
                // Null and empty results are handled the same way: both mark the view as empty.
                if (ItemsWorkOrder != null && ItemsWorkOrder.Count > 0)
                    EmptyValues = false;
                else
                    EmptyValues = true;
                IsBusy = false;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }
        public Command ItemClick
        {
            get
            {
                return new Command(async item =>
                {
                    if (this.AcquireTapLock())
                    { 
                        if (item != null)
                        {
                            item = null;
                            this.ReleaseTapLock();
                        }
                    }
                });
            }
        }

        //refreshes list
        public Command ItemsListView_Refreshing
        {
            get
            {
                return new Command(
                    () =>
                    {
                        // The load is not awaited, so IsRefreshing returns to false once the
                        // request has started. IsBusy is what stays set until the items arrive.
                        IsRefreshing = true;
                        ViewGetItemsActivitiesServiceWorkOrder();
                        IsRefreshing = false;
                    });
            }
        }
        /// <summary>
        /// CurrentActivitiesWorkOrder must not be null, since its names are read here and its slip
        /// ID is read by the load.
        /// </summary>
        public GetItemsActivitiesServiceWorkOrderViewModel(ActivitiesWorkOrder CurrentActivitiesWorkOrder)
        {
            // Stored before loading because the request reads Project_Services_Slips_ID from
            // ActivitiesWorkOrder.
            ActivitiesWorkOrder = CurrentActivitiesWorkOrder;
            Service_slip_Name = CurrentActivitiesWorkOrder.Service_slip_Name;
            GServices_Name = CurrentActivitiesWorkOrder.GServices_Name;            
            // Called last so that both display names are already set when the list starts loading.
            ViewGetItemsActivitiesServiceWorkOrder();
        }
    }
}
