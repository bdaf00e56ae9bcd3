/*
 * Backs a page listing the contingencies of one work order given at construction. On each
 * appearance and on pull-to-refresh, it fetches the list from ContingencyServiceManger when the
 * device is online. It colours each item by its status ID and sets EmptyValues and HaveValues so
 * the view can show either the list or an empty state. Tapping an item pushes a ContingencyDetails
 * page for it, guarded by a tap lock. A separate command calls the send service for the work order
 * and reports the result in an alert.
 */
namespace BelvaRo.MvvM.ViewModels.Contingency
{
    using BelvaRo.Resx;
    using Base;
    using Extensions;
    using MvvM.Models;
    using MvvM.Views.Contingency;
    using Plugin.Connectivity;
    using ServiceManager;
    using System;
    using System.Collections.Generic;
    using Xamarin.Forms;

    public class ContingencyViewModel : BaseViewModel, ITapLockMixin
    {
        #region Constructor

        /// <summary>
        /// WO must not be null, because OnAppearing and both service-calling methods read its
        /// fields without a check.
        /// </summary>
        public ContingencyViewModel(WorkOrderModel WO)
        {
            CurrentWorkOrder = WO;
        }

        #endregion Constructor

        #region Properties

        private WorkOrderModel _CurrentWorkOrder;

        /// <summary>
        /// Private, so only the constructor sets it; it supplies PWO_ID for loading, and PWO_ID and
        /// WO_Ref for sending.
        /// </summary>
        private WorkOrderModel CurrentWorkOrder
        {
            get
            {
                return _CurrentWorkOrder;
            }

            set
            {
                _CurrentWorkOrder = value;
                RaisePropertyChanged(() => CurrentWorkOrder);
            }
        }

        /// <summary>
        /// EmptyValues and HaveValues are set together in GetContingency and are always opposite
        /// after a connected load; both stay false until then, and neither changes while offline.
        /// </summary>
        private bool _EmptyValues;

        public bool EmptyValues
        {
            get
            {
                return _EmptyValues;
            }

            set
            {
                _EmptyValues = value;
                RaisePropertyChanged(() => EmptyValues);
            }
        }

        private bool _HaveValues;

        public bool HaveValues
        {
            get
            {
                return _HaveValues;
            }

            set
            {
                _HaveValues = value;
                RaisePropertyChanged(() => HaveValues);
            }
        }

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

        private List<ContingencyModel> _Contingency;

        public List<ContingencyModel> Contingency
        {
            get
            {
                return _Contingency;
            }

            set
            {
                _Contingency = value;
                RaisePropertyChanged(() => Contingency);
            }
        }

        #endregion Properties

        #region Commands

        public TapLockMixinVars TapLockMixinVars { get; set; }

        /// <summary>
        /// Each read of this property builds a new Command; the same holds for ItemClick and
        /// SendContingencies.
        /// </summary>
        public Command ContingencyListView_Refreshing
        {
            get
            {
                return new Command(() =>
                {
                    IsRefreshing = true;
                    this.GetContingency(CurrentWorkOrder.PWO_ID);
                    IsRefreshing = false;
                });
            }
        }

        public Command ItemClick
        {
            get
            {
                return new Command(async (object item) =>
                {
                    // When AcquireTapLock returns false, the tap is dropped without any action.
                    if (this.AcquireTapLock())
                    {
                        if (item == null)
                        {
                            // ReleaseTapLock below is not reached on this path, so the lock is
                            // released here.
                            this.ReleaseTapLock();
                            return;
                        }
                        // If item is not a ContingencyModel, contingency is null, and that null is
                        // what ContingencyDetails receives.
                        var contingency = item as ContingencyModel;
                        item = null;

                        await Navigation.PushAsync(new ContingencyDetails(contingency));
                        // The lock is released only after PushAsync completes.
                        this.ReleaseTapLock();
                    }
                });
            }
        }

        public Command SendContingencies
        {
            get
            {
                return new Command(() =>
                {
                    this.SendContingencyToSubco();
                });
            }
        }

        #endregion Commands

        #region Methods

        public override void OnAppearing()
        {
            base.OnAppearing();

            this.GetContingency(CurrentWorkOrder.PWO_ID);
        }

        public async void GetContingency(string PWOID)
        {
            // Offline, only an alert is shown; IsBusy, the list and both flags keep their current
            // values.
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;
                WOContingenciesRoot contingencyrootObj = await ContingencyServiceManger.GetContingency(PWOID);
                // When the service returns null, Contingency keeps whatever list an earlier load
                // stored, and the flags below are computed from that list.
                if (contingencyrootObj != null)
                {
                    foreach (var item in contingencyrootObj.Contingencies)
                    {
                        // Status IDs are compared as strings: "1" to "4" each get their own
                        // colour, and anything else, including null, gets black; for example, an
                        // item with ID "3" is coloured red.
                        if (item.WO_Contingency_STATUS_ID == "1")
                        {
                            item.Color_Contingency_STATUS = Color.FromHex("#E69434");
                        }
                        else if (item.WO_Contingency_STATUS_ID == "2")
                        {
                            item.Color_Contingency_STATUS = Color.Green;
                        }
                        else if (item.WO_Contingency_STATUS_ID == "3")
                        {
                            item.Color_Contingency_STATUS = Color.Red;
                        }
                        else if (item.WO_Contingency_STATUS_ID == "4")
                        {
                            item.Color_Contingency_STATUS = Color.Blue;
                        }
                        else
                        {
                            item.Color_Contingency_STATUS = Color.Black;
                        }
                    }

                    this.Contingency = contingencyrootObj.Contingencies;
                }

                // With 0 items, or no list stored yet, EmptyValues becomes true and HaveValues
                // false; with 5 items it is the reverse.
                if (Contingency != null && Contingency.Count > 0)
                {
                    EmptyValues = false;
                    HaveValues = true;
                }
                else
                {
                    EmptyValues = true;
                    HaveValues = false;
                }

                IsBusy = false;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }

        public async void SendContingencyToSubco()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;
                // CountryId and the user ID come from the signed-in user, and the last argument is
                // the fixed string "0".
                int result = await ContingencyServiceManger.SendContingencyService(CurrentWorkOrder.PWO_ID, CurrentWorkOrder.WO_Ref, Authentication.CurrentUser.CountryId, Authentication.CurrentUser.UserId.ToString(), "0");

                // IsBusy is cleared before the alert, so the busy state ends while the message is
                // on screen.
                IsBusy = false;

                // Only a result of exactly 1 counts as success; any other value, such as 0 or -1,
                // shows the error message.
                if (result == 1)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.Contingency_SendToSubco, AppResources.OK);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ContingencyError, AppResources.OK);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }

        #endregion Methods
    }
}
