/*
 * Shows one work order's info. The constructor starts an async read from
 * WorkOrderServiceManager.ReadWOInfo and subscribes to the "Refresh" message that
 * UpdateWOInfoViewModel sends on save or cancel. Description and Configuration are bindable copies
 * of two WOInfo fields; the message handler and OnAppearing keep the copies and the model in step.
 * Each of the two commands opens its page (the edit page or the price revision page) only once
 * WOInfo has loaded, and only behind the shared tap lock.
 */
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Views;
using BelvaRo.MvvM.Models;
using BelvaRo.ServiceManager;
using GalaSoft.MvvmLight;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;
using BelvaRo.Resx;
using BelvaRo.MvvM.Views.WorkOrder;

namespace BelvaRo.MvvM.ViewModels.WorkOrder
{
    public class WOInfoViewModel : BaseViewModel, ITapLockMixin
    {
        #region initialization

        public WOInfoViewModel(int PWO_Id, string Creator, bool View_WorkOrder_Amount)
        {
            this.View_WorkOrder_Amount = View_WorkOrder_Amount;
            populateInfo(PWO_Id, Creator);
            // The handler accepts the "Refresh" message from any string sender. result must hold
            // at least two items, description first and configuration second, and both the
            // bindable copy and WOInfo are updated.
            MessagingCenter.Subscribe<string, string[]>(this, "Refresh", (sender, result) =>
            {
                Description = result[0];
                WOInfo.Service_Description = Description;
                Configuration = result[1];
                WOInfo.Configuration = Configuration;
                IsRefreshed = true;
            });
        }

     

        /// <summary>
        /// This is async void, so the constructor does not wait for it. WOInfo stays null until the
        /// read finishes, and it also stays null when offline, because the read is skipped.
        /// </summary>
        private async void populateInfo(int PWO_Id, string Creator)
        {
            try
            {
                IsBusy = true;
                if (CrossConnectivity.Current.IsConnected)
                {
                    WOInfo = await WorkOrderServiceManager.ReadWOInfo(PWO_Id);
                    this.Creator = Creator;
                    Description = WOInfo.Service_Description;
                    Configuration = WOInfo.Configuration;

                    if (View_WorkOrder_Amount)
                    {
                        // The price revision entry is shown unless PWO_Status_ID is 23 with a
                        // Partial_DC_Count of zero. For example, status 23 with a count of 0 hides
                        // it, status 23 with a count of 2 shows it, and any other status shows it.
                        if (!(WOInfo.PWO_Status_ID == 23) || WOInfo.Partial_DC_Count > 0)
                        {
                            PriceRevision_Visible = true;
                        }
                        else
                            PriceRevision_Visible = false;
                    }
                    else
                    {
                        PriceRevision_Visible = false;
                    }
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                // Errors are dropped without a message. The busy flag is still cleared so the page
                // is not left blocked.
                this.IsBusy = false;
                return;
            }
        }

        #region Property
        /// <summary>
        /// This starts as true, so the entry shows until a completed load decides otherwise.
        /// </summary>
        private bool _PriceRevision_Visible = true;
        #endregion
        #endregion

        #region binded Properties
        public string Creator
        {
            get { return _Creator; }
            set { _Creator = value; RaisePropertyChanged(() => Creator); }
        }

        public bool PriceRevision_Visible
        {
            set { _PriceRevision_Visible = value; RaisePropertyChanged(() => PriceRevision_Visible); }
            get { return _PriceRevision_Visible; }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; RaisePropertyChanged(() => Description); }
        }
 
        private string _Configuration;
        public string Configuration
        {
            get { return _Configuration; }
            set { _Configuration = value; RaisePropertyChanged(() => Configuration); }
        }

        WorkOrderModel _woInfo { get; set; }
        public WorkOrderModel WOInfo
        {
            get { return _woInfo; }
            set { _woInfo = value; RaisePropertyChanged(() => WOInfo); }
        }

        public bool View_WorkOrder_Amount { get; set; }
        private string _Creator;
        public bool IsRefreshed { get; set; }
        #endregion

        #region Marked item command

        public Command UpdateWOInfo_Command
        {
            get
            {
                return new Command((item) => {
                    OpenUpdateWOInfoPage();
                });
            }
        }
        public Command PriceRevision_Command
        {
            get
            {
                return new Command((item) => {
                    OpenPriceRevisionPage();
                });
            }
        }
        #endregion
        public async void OpenUpdateWOInfoPage()
        {
            // Nothing opens until the info is loaded.
            if (WOInfo != null && this.AcquireTapLock())
            {
                await Navigation.PushAsync(new UpdateWOInfoPage(WOInfo));
                this.ReleaseTapLock();
            }
        }
        public async void OpenPriceRevisionPage()
        {
            if (WOInfo != null && this.AcquireTapLock())
            {
                await Navigation.PushAsync(new WorkOrderPriceRevisionPage(WOInfo.PWO_ID, WOInfo.WO_Ref, WOInfo.SR_Currency_Value));
                this.ReleaseTapLock();
            }
        }

        /// <summary>
        /// Runs when the page shows again and copies the bindable strings back into WOInfo, so the
        /// model holds the values last received through "Refresh".
        /// </summary>
        public override void OnAppearing()
        {
            if (WOInfo != null)
            {
                WOInfo.Service_Description = Description;
                WOInfo.Configuration = Configuration;
            }
        }
    }
}
