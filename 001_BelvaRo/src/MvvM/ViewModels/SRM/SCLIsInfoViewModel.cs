/*
 * Loads the SCLIsInfo list for one PWOID from SRMServiceManager into bindable properties. The
 * constructor queues the first load on the main thread. ListRefreshCommand runs the same load
 * again. IsBusy and IsNoData are set around each await so the view can show busy and empty states.
 * ItemClick only acquires the tap lock and releases it.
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
    public class SCLIsInfoViewModel : BaseViewModel, ITapLockMixin
    {
        bool _isRefreshing;
        /// <summary>
        /// This is implemented explicitly, so the tap-lock state is reached only through
        /// ITapLockMixin and does not appear as a public property.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        /// <summary>
        /// The constructor assigns this. Both the initial load and every refresh read it.
        /// </summary>
        public int PWOID { get; set; }

        List<ReceiveSCLIsInfo> _lstSCLIsInfo { get; set; }

        public List<ReceiveSCLIsInfo> LstSCLIsInfo
        {
            get { return _lstSCLIsInfo; }
            set
            {
                _lstSCLIsInfo = value;
                RaisePropertyChanged(() => LstSCLIsInfo);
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

        /// <summary>
        /// Each read of this property builds a new Command object around the same reload logic.
        /// </summary>
        public Command ListRefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The flag is turned off only after the awaited load returns, which keeps the
                    // refresh indicator up during the fetch.
                    IsRefreshing = true;
                    await BindSCLIsInfoList();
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
                    // Once the lock is held, it is released on both the null-item path and the
                    // other path, so it never stays taken.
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
        private async Task BindSCLIsInfoList()
        {
            // Resetting this first keeps an earlier empty state from showing during the new fetch.
            IsNoData = false;
            IsBusy = true;
            // Every load passes PWOID with the fixed arguments 0 and 10, including refreshes.
            LstSCLIsInfo = await SRMServiceManager.GetSCLIsInfo(PWOID,0,10);
            // A failed request (already reported) gives null, shown as no data.
            if (LstSCLIsInfo == null || LstSCLIsInfo.Count == 0)
            {
                IsNoData = true;
            }
            IsBusy = false;
        }

        public SCLIsInfoViewModel(int pWOID)
        {
            PWOID = pWOID;
            // The fetch is started on the main thread and not awaited. The constructor returns
            // before the list is filled.
            Device.BeginInvokeOnMainThread(async () => await BindSCLIsInfoList());
        }
    }
}
