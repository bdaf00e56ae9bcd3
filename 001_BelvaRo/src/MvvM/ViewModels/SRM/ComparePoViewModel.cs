/*
 * Loads the comparison list for one PWOID from SRMServiceManager and exposes it to a bound page,
 * with flags for the busy, refreshing and empty states. The constructor queues the first load. The
 * pull-to-refresh command runs the same BindComparePoList again, which replaces the whole list and
 * recomputes IsNoData. Item taps go through the tap lock that ITapLockMixin provides.
 */
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models.SRM;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelvaRo.ServiceManager;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.SRM
{
    public class ComparePoViewModel : BaseViewModel, ITapLockMixin
    {
        #region Intialization
        public int PWOID { get; set; }
        public ComparePoViewModel(int pWOID)
        {
            this.PWOID = pWOID;
            // The first load starts on the main thread, where its property notifications are
            // raised. The constructor returns before data arrives.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await BindComparePoList();
            });
        }
        #endregion

        #region Data Absent Property'
        private List<ReceiveComparePo> _lstComparePo { get; set; }
        /// <summary>
        /// The list is replaced as a whole rather than edited in place. A List raises no change
        /// events itself, so only this setter's notification makes the bound view redraw.
        /// </summary>
        public List<ReceiveComparePo> LstComparePo
        {
            get
            {
                return _lstComparePo;
            }
            set
            {
                _lstComparePo = value;
                RaisePropertyChanged(() => LstComparePo);
            }
        }
        #endregion

        #region Binding Part
        private bool _isNoData { get; set; }
        public bool IsNoData
        {
            get
            {
                return _isNoData;
            }
            set
            {
                _isNoData = value;
                RaisePropertyChanged(() => IsNoData);
            }
        }

        private bool _isRefreshing;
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
        #endregion

        #region List refresh gesture
        /// <summary>
        /// A new Command is built on each read. IsRefreshing is set before the load and cleared
        /// after it, so the list's refresh indicator covers the whole request.
        /// </summary>
        public Command ListRefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsRefreshing = true;
                    await BindComparePoList();
                    IsRefreshing = false;
                });
            }
        }
        #endregion

        #region Item Click event
        public Command ItemClick
        {
            get
            {
                return new Command((item) =>
                {
                    // The lock is released on both paths, so a tap never leaves later taps
                    // blocked.
                    if (this.AcquireTapLock())
                    {
                        if(item == null)
                        {
                            this.ReleaseTapLock();
                            return;
                        }
                        this.ReleaseTapLock();
                    }
                });
            }
        }
        #endregion
        #region Element
        private async Task BindComparePoList()
        {
            // This is cleared first so that a refresh which now returns rows hides the empty
            // message left by an earlier empty load.
            IsNoData = false;
            IsBusy = true;
            LstComparePo = await SRMServiceManager.GetComparePoInfo(PWOID);
            // A failed request (already reported) gives null, shown as no data.
            if (LstComparePo == null || LstComparePo.Count == 0)
            {
                IsNoData = true;
            }
            IsBusy = false;
        }
        #endregion
    }
}
