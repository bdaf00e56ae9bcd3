/*
 * Shows the activities of one service within a work order and lets the user open an activity's
 * items. The constructor copies display fields from the given service, then starts loading
 * activities by its Project_Services_ID without awaiting. The list, EmptyValues and IsBusy update
 * through change notifications when the call returns. Tapping an activity pushes the items page
 * with that activity and the work-order reference, guarded by the tap lock, and pull-to-refresh
 * reruns the same load.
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
using BelvaRo.MvvM.Views.ServiceRequest;

namespace BelvaRo.MvvM.ViewModels.ServiceRequest
{
    public class GetActivitiesServiceWorkOrderViewModel : BaseViewModel , ITapLockMixin
    {
        /// <summary>
        /// Holds the tap-lock state that ItemClick takes and gives back through AcquireTapLock and
        /// ReleaseTapLock.
        /// </summary>
        public TapLockMixinVars TapLockMixinVars { get; set; }


        List<ActivitiesWorkOrder> _ActivitiesWorkOrder;
        public List<ActivitiesWorkOrder> ActivitiesWorkOrder
        {
            get { return _ActivitiesWorkOrder; }
            set { _ActivitiesWorkOrder = value; RaisePropertyChanged(() => ActivitiesWorkOrder); }
        }
        ServicesWorkOrder _ServicesWorkOrder;
        public ServicesWorkOrder ServicesWorkOrder
        {
            get { return _ServicesWorkOrder; }
            set { _ServicesWorkOrder = value; RaisePropertyChanged(() => ServicesWorkOrder); }
        }

        bool isRefreshing;
        public bool IsRefreshing
        {
            set { isRefreshing = value; RaisePropertyChanged(() => IsRefreshing); }
            get { return isRefreshing; }
        }
        /// <summary>
        /// True when the last load returned null or an empty list, so the view can show an
        /// empty-state message in place of the list.
        /// </summary>
        bool _EmptyValues;
        public bool EmptyValues
        {
            get { return _EmptyValues; }
            set { _EmptyValues = value; RaisePropertyChanged(() => EmptyValues); }
        }
        string _Project_Services_Ref;
        public string Project_Services_Ref
        {
            get { return _Project_Services_Ref; }
            set { _Project_Services_Ref = value; RaisePropertyChanged(() => Project_Services_Ref); }
        }
        string _Service_Name;
        public string Service_Name
        {
            get { return _Service_Name; }
            set { _Service_Name = value; RaisePropertyChanged(() => Service_Name); }
        }
        string _TaskName;
        public string TaskName
        {
            get { return _TaskName; }
            set { _TaskName = value; RaisePropertyChanged(() => TaskName); }
        }
        string _WORef;
        public string WORef
        {
            get { return _WORef; }
            set { _WORef = value; RaisePropertyChanged(() => WORef); }
        }
        async void ViewActivitiesWorkOrder()
        {
            // Offline, the current list and flags are left untouched and only an alert is shown.
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;
                // The service ID is sent in string form, so an ID of 42 is requested as "42".
                var result = await ServiceRequestServiceManger.GetActivitiesServiceWorkOrder(ServicesWorkOrder.Project_Services_ID.ToString());
                ActivitiesWorkOrder = result;
                // A null result and a zero-count list are treated alike: both set EmptyValues to
                // true.
                if (ActivitiesWorkOrder != null && ActivitiesWorkOrder.Count > 0)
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
                    // If the lock is already held, the tap is ignored entirely.
                    if (this.AcquireTapLock())
                    {
                        if (item != null)
                        {
                            // The command parameter is cast directly, so the bound list must hold
                            // ActivitiesWorkOrder objects or the cast throws.
                            ActivitiesWorkOrder tappedItem = (ActivitiesWorkOrder)item;
                            await Navigation.PushAsync(new ItemsActivityServiceWorkOrder(tappedItem,WORef));
                            item = null;
                        }
                        // Released after the push completes and also when the item is null, so a
                        // null tap does not block later taps.
                        this.ReleaseTapLock();
                    }
                });
            }
        }

        //refreshes list
        public Command ActivitiesWorkOrderListView_Refreshing
        {
            get
            {
                return new Command(
                    () =>
                    {
                        // The load runs without being awaited, so IsRefreshing is reset as soon as
                        // the request has started, while IsBusy follows the request itself.
                        IsRefreshing = true;
                        ViewActivitiesWorkOrder();
                        IsRefreshing = false;
                    });
            }
        }
        /// <summary>
        /// CurrentServicesWorkOrder must not be null, because its fields are read at once.
        /// </summary>
        public GetActivitiesServiceWorkOrderViewModel(ServicesWorkOrder CurrentServicesWorkOrder, string WO_REF)
        {
            ServicesWorkOrder = CurrentServicesWorkOrder;
            Project_Services_Ref = CurrentServicesWorkOrder.Project_Services_Ref;
            Service_Name = CurrentServicesWorkOrder.Service_Name;
            // The task label gets a localized caption as prefix: a caption "Task" and task name
            // "Install" give "Task: Install".
            TaskName = AppResources.SR_Task_Name + ": " + CurrentServicesWorkOrder.SR_Task_Name;
            WORef = WO_REF;
            // Loading starts last so that ServicesWorkOrder, whose ID the request reads, is
            // already set.
            ViewActivitiesWorkOrder();
        }
    }
}
