/*
 * Fetches the PoInfo list for one PWOID from SRMServiceManager and exposes it through bindable
 * properties. The constructor queues the first load on the main thread. ListRefreshCommand reruns
 * the same load. Each load sets IsBusy and IsNoData around the await, so the view can show a busy
 * state and an empty state from them. ItemClick only takes the tap lock and gives it back.
 */
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models.SRM;
using BelvaRo.ServiceManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.SRM
{
    public class PoInfoViewModel : BaseViewModel, ITapLockMixin
    {
        bool _isRefreshing;
        /// <summary>
        /// This is an explicit interface implementation, so the lock state can be reached only
        /// through ITapLockMixin and is not a public member of the view model.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        /// <summary>
        /// The constructor sets this, and every load reads it again, so a changed value is used on
        /// the next refresh.
        /// </summary>
        public int PWOID { get; set; }

        List<ReceivePoInfo> _lstPoInfo { get; set; }

        public List<ReceivePoInfo> LstPoInfo
        {
            get { return _lstPoInfo; }
            set
            {
                _lstPoInfo = value;
                RaisePropertyChanged(() => LstPoInfo);
            }
        }

        bool _isNoData { get; set; }
        public bool IsNoData
        {
            get { return _isNoData; }
            set
            {
                _isNoData = value;
                RaisePropertyChanged(() => IsNoData);
            }
        }
        
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public Command ListRefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // IsRefreshing is cleared only after the awaited load finishes, so the refresh
                    // indicator stays on for the whole fetch.
                    IsRefreshing = true;
                    await BindPoInfoList();
                    IsRefreshing = false;
                });
            }
        }

        public Command ItemClick
        {
            get
            {
                return new Command((item) =>
                {
                    // When the lock is taken, both the null-item path and the other path release
                    // it, so later taps can take it again.
                    if (this.AcquireTapLock())
                    {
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
        private async Task BindPoInfoList()
        {
            // This is cleared before the fetch, so an empty state from an earlier load is not
            // shown while the new one runs.
            IsNoData = false;
            IsBusy = true;
            LstPoInfo = await SRMServiceManager.GetPOInfo(PWOID);
            // A failed request (already reported) gives null, shown as no data.
            if (LstPoInfo == null || LstPoInfo.Count == 0)
            {
                IsNoData = true;
            }
            IsBusy = false;
        }

        public PoInfoViewModel(int pWOID)
        {
            PWOID = pWOID;
            // The load starts on the main thread without being awaited, so LstPoInfo stays null
            // until the service call returns.
            Device.BeginInvokeOnMainThread(async () => await BindPoInfoList());
        }
    }
}
