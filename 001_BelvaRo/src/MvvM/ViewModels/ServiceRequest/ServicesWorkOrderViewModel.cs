/*
 * Lists the services attached to one work order and opens a service's activities page on tap. The
 * constructor stores the work order and starts loading its services by PWO_ID without awaiting.
 * The list and EmptyValues therefore arrive later through change notifications. The tapped service
 * is passed on together with the work order's WO_Ref, and the tap lock keeps repeated taps from
 * opening more than one page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Command;
using Acr.UserDialogs;
using Plugin.Connectivity;
using BelvaRo.Resx;
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.ServiceRequest;
using BelvaRo.ServiceManager;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Views.ServiceRequest;

namespace BelvaRo.MvvM.ViewModels.ServiceRequest
{
    public class ServicesWorkOrderViewModel : BaseViewModel , ITapLockMixin
    {
        public TapLockMixinVars TapLockMixinVars { get; set; }

        List<ServicesWorkOrder> _ServicesWorkOrder;
        public List<ServicesWorkOrder> ServicesWorkOrder
        {
            get { return _ServicesWorkOrder; }
            set { _ServicesWorkOrder = value; RaisePropertyChanged(() => ServicesWorkOrder); }
        }
        /// <summary>
        /// Source of both the PWO_ID used to load services and the WO_Ref passed on when a service
        /// is tapped. It is set in the constructor before loading starts.
        /// </summary>
        WorkOrderModel _CurrentWorkOrder;
        public WorkOrderModel CurrentWorkOrder
        {
            get { return _CurrentWorkOrder; }
            set { _CurrentWorkOrder = value; RaisePropertyChanged(() => CurrentWorkOrder); }
        }

        bool isRefreshing;
        public bool IsRefreshing
        {
            set { isRefreshing = value; RaisePropertyChanged(() => IsRefreshing); }
            get { return isRefreshing; }
        }
        bool _EmptyValues;
        public bool EmptyValues
        {
            get { return _EmptyValues; }
            set { _EmptyValues = value; RaisePropertyChanged(() => EmptyValues); }
        }
        async void ViewServicesWorkOrder()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;
                var result = await ServiceRequestServiceManger.GetServicesWorkOrder(CurrentWorkOrder.PWO_ID.ToString());
                ServicesWorkOrder = result;
                // Null and empty results both set EmptyValues to true.
                if (ServicesWorkOrder != null && ServicesWorkOrder.Count > 0)
                    EmptyValues = false;
                else
                    EmptyValues = true;
                IsBusy = false;
            }
            else
            {
                // Offline, the previous list is kept and only the alert is shown.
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
                            // Items are cast straight to ServicesWorkOrder, so the bound list must
                            // contain only that type.
                            ServicesWorkOrder tappedItem = (ServicesWorkOrder)item;
                            await Navigation.PushAsync(new ActivitiesServiceWorkOrder(tappedItem, CurrentWorkOrder.WO_Ref));
                            item = null;
                        }
                        // Released whether or not an item was given, and only after the push has
                        // finished.
                        this.ReleaseTapLock();
                    }
                });
            }
        }

        //refreshes list
        public Command ServicesListView_Refreshing
        {
            get
            {
                return new Command(
                    () =>
                    {
                        // Not awaited, so IsRefreshing goes back to false once the request has
                        // started, before the services arrive.
                        IsRefreshing = true;
                        ViewServicesWorkOrder();
                        IsRefreshing = false;
                    });
            }
        }

        /// <summary>
        /// WorkOrder must not be null, because the load reads its PWO_ID right away.
        /// </summary>
        public ServicesWorkOrderViewModel(WorkOrderModel WorkOrder)
        {
            CurrentWorkOrder = WorkOrder;
            ViewServicesWorkOrder();
        }
    }
}
