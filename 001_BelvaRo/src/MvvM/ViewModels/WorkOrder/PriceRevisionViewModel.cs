/*
 * Loads the price revision of one work order in one currency and exposes it for binding, either as
 * a list with both totals or as an empty state. The constructor and the refresh command read the
 * revision. The align command asks the service to set the work order prices to the catalogue
 * prices, then shows the returned totals in an alert. Both service calls hand their result to
 * PopulateResults, the one place that sets the totals, the list and the two visibility flags, and
 * each call wraps itself in IsBusy.
 */
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models.WorkOrder;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.WorkOrder
{
    public class PriceRevisionViewModel : BaseViewModel, ITapLockMixin
    {
        private bool _EmptyValues;
        private bool _MainPricesViewVisible;
        private string _WorkOrderTotalPrices;
        private string _CatalogTotalPrices;
        private List<GARRALIAPriceRevision> _PriceRevision;

        #region TapMixin

        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        #endregion TapMixin

        #region Properties
        public string PWOId { get; set; }
        public string Currency_Value { get; set; }
        /// <summary>
        /// PopulateResults sets EmptyValues and MainPricesViewVisible as a pair, so after any
        /// successful call they hold opposite values.
        /// </summary>
        public bool EmptyValues { set { _EmptyValues = value; RaisePropertyChanged(() => EmptyValues); } get { return _EmptyValues; } }
        public bool MainPricesViewVisible { set { _MainPricesViewVisible = value; RaisePropertyChanged(() => MainPricesViewVisible); } get { return _MainPricesViewVisible; } }
        public string WorkOrderTotalPrices { set { _WorkOrderTotalPrices = value; RaisePropertyChanged(() => WorkOrderTotalPrices); } get { return _WorkOrderTotalPrices; } }
        public string CatalogTotalPrices { set { _CatalogTotalPrices = value; RaisePropertyChanged(() => CatalogTotalPrices); } get { return _CatalogTotalPrices; } }
        public List<GARRALIAPriceRevision> PriceRevision { set { _PriceRevision = value; RaisePropertyChanged(); } get { return _PriceRevision; } }

        bool _IsRefreshing { get; set; } = false;

        public bool IsRefreshing
        {
            set { _IsRefreshing = value; RaisePropertyChanged(() => IsRefreshing); }
            get { return _IsRefreshing; }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Each read of this property builds a new Command, so every binding read gets a fresh
        /// instance.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsRefreshing = true;
                    PopulatePriceRevisionInfo();
                    IsRefreshing = false;
                });
            }
        }

        public Command AlignWoPrices_Command
        {
            get
            {
                return new Command(() =>
                {
                    AlignWoPrices();
                });
            }
        }

        public Command ItemClick
        {
            get
            {
                return new Command((item) =>
                {
                    if (this.AcquireTapLock())
                    {
                        if (item == null)
                        {
                            return;
                        }
                        item = null;
                        this.ReleaseTapLock();
                    }
                });
            }
        }

        #endregion Commands

        #region Constructors
        /// <summary>
        /// The identifiers are stored before the load starts because PopulatePriceRevisionInfo
        /// reads them. The load is not awaited, so the constructor returns at the first await and
        /// the bound properties fill in later. Until then EmptyValues and MainPricesViewVisible are
        /// both false.
        /// </summary>
        public PriceRevisionViewModel(string PWOId, string Currency_Value)
        {
            this.PWOId = PWOId;
            this.Currency_Value = Currency_Value;

            PopulatePriceRevisionInfo();
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// A failure anywhere, including a null result reaching PopulateResults, is swallowed here.
        /// Only IsBusy is cleared, and the totals, list and flags keep their earlier values.
        /// </summary>
        private async void PopulatePriceRevisionInfo()
        {
            try
            {
                this.IsBusy = true;

                GARRALIAPriceRevisionList PriceRevisionResult = await WorkOrderServiceManager.ReadPriceRevision(this.PWOId, this.Currency_Value);
                PopulateResults(PriceRevisionResult);

                this.IsBusy = false;
            }
            catch (Exception)
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike the read, this call asks the service to change the prices and then reports the
        /// totals it returns. If the service call throws, no alert is shown and only IsBusy is
        /// cleared.
        /// </summary>
        private async void AlignWoPrices()
        {
            try
            {
                this.IsBusy = true;

                GARRALIAPriceRevisionList PriceRevisionResult = await WorkOrderServiceManager.AlignWOPricesWithCataloguePrices(this.PWOId, this.Currency_Value);
                PopulateResults(PriceRevisionResult);

                this.IsBusy = false;
                // The alert reads the bound properties after PopulateResults, which takes the
                // totals from every result, an empty one included.
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.WorkOrderTotalPrices + " " + WorkOrderTotalPrices + " , " + AppResources.CatalogTotalPrices + " " + CatalogTotalPrices, AppResources.OK);
            }
            catch (Exception)
            {
                this.IsBusy = false;
            }
        }

        private void PopulateResults(GARRALIAPriceRevisionList PriceRevisionResult)
        {
            // Null and an empty list are treated alike and switch to the empty state;
            // PriceRevisionResult itself is dereferenced here, so a null result throws into the
            // caller's catch. The totals are taken from every result.
            WorkOrderTotalPrices = PriceRevisionResult.WorkOrderTotalPrices;
            CatalogTotalPrices = PriceRevisionResult.CatalogTotalPrices;
            if (PriceRevisionResult.PriceRevisions == null || PriceRevisionResult.PriceRevisions.Count == 0)
            {
                // On an empty result PriceRevision is not reassigned, so the earlier list stays in
                // place but is hidden because MainPricesViewVisible turns false.
                EmptyValues = true;
                MainPricesViewVisible = false;
            }
            else
            {
                EmptyValues = false;
                MainPricesViewVisible = true;

                PriceRevision = PriceRevisionResult.PriceRevisions;
            }
        }

        #endregion Methods

        /// <summary>
        /// Returns false for every back press, whatever state the list or the busy flag is in.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
