/*
 * Retrieves the SRM transaction history for one PWOID and exposes it through bindable properties.
 * The constructor queues the first retrieval on the main thread. ListRefreshCommand repeats it on
 * demand. Each retrieval raises IsBusy during the await and sets IsNoData when the result is null
 * or empty, so the view can switch between a spinner, the list and an empty message. ItemClick
 * only takes the tap lock and releases it.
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
    public class TransactionHistoryViewModel : BaseViewModel, ITapLockMixin
    {
        bool _isRefreshing;
        /// <summary>
        /// Because this is an explicit interface implementation, the lock state is visible only
        /// through ITapLockMixin and not on the view model itself.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        /// <summary>
        /// The constructor sets this. Each load, including refreshes, reads its current value.
        /// </summary>
        public int PWOID { get; set; }

        List<ReceiveTransactionHistory> _lstTransactionHistory { get; set; }

        public List<ReceiveTransactionHistory> LstTransactionHistory
        {
            get { return _lstTransactionHistory; }
            set
            {
                _lstTransactionHistory = value;
                RaisePropertyChanged(() => LstTransactionHistory);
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
                    // IsRefreshing goes back to false only once the awaited load completes, so the
                    // indicator spans the whole request.
                    IsRefreshing = true;
                    await BindSRMTransactionHistoryList();
                    IsRefreshing = false;
                });
            }
        }

        public Command ItemClick
        {
            get
            {
                // The lambda is marked async but contains no await, so it runs to completion
                // synchronously.
                return new Command(async (item) =>
                {
                    // When the lock is acquired, both exits release it, so a null item does not
                    // leave later taps blocked.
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
        private async Task BindSRMTransactionHistoryList()
        {
            // This is cleared before the request, so a previous empty state does not linger while
            // the new data loads.
            IsNoData = false;
            IsBusy = true;
            LstTransactionHistory = await SRMServiceManager.GetSRMTransactionHistory(PWOID);
            // A failed request (already reported) gives null, shown as no data.
            if (LstTransactionHistory == null || LstTransactionHistory.Count == 0)
            {
                IsNoData = true;
            }
            IsBusy = false;
        }

        public TransactionHistoryViewModel(int pWOID)
        {
            PWOID = pWOID;
            // The initial load runs on the main thread without being awaited.
            // LstTransactionHistory is null until the service call completes.
            Device.BeginInvokeOnMainThread(async () => await BindSRMTransactionHistoryList());
        }
    }
}
