/*
 * Backs the page that edits a work order's service description and configuration. The constructor
 * keeps the WorkOrderModel it is given and snapshots both strings. Saving compares the model
 * against that snapshot and, when online, sends the model to WorkOrderServiceManager.UpdateWOInfo;
 * cancelling sends the snapshot back instead. Both paths send a "Refresh" message carrying the two
 * strings before popping the page, so a subscriber such as WOInfoViewModel can copy them into its
 * own state.
 */
using System;
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using BelvaRo.Resx;
using Xamarin.Forms;
using BelvaRo.Extensions;

namespace BelvaRo.MvvM.ViewModels.WorkOrder
{
    public class UpdateWOInfoViewModel : BaseViewModel,ITapLockMixin
    {
        #region Intialization
        public WorkOrderModel CurrentWorkOrder { get; set; }
        public string Old_Description { get; set; }
        public string Old_Configuration { get; set; }
        /// <summary>
        /// The model is held by reference, so any change made to CurrentWorkOrder is a change to
        /// the caller's object. The Old_ values are the only copy of what it held on entry.
        /// </summary>
        public UpdateWOInfoViewModel(WorkOrderModel CurrentWorkOrder)
        {
            this.CurrentWorkOrder = CurrentWorkOrder;
            this.Old_Description = CurrentWorkOrder.Service_Description;
            this.Old_Configuration = CurrentWorkOrder.Configuration;
        }
        #endregion

        #region Update Command
        public Command UpdateWOInfo_Command
        {
            get
            {
                return new Command(() =>
                {
                    UpdateWOInfo_Action();
                });
            }
        }
        #endregion

        #region Cancel Command
        public Command CancelUpdate_Command
        {
            get
            {
                return new Command(() =>
                {
                    CancelUpdate_Action();
                });
            }
        }
        #endregion

        #region Element
        private async void UpdateWOInfo_Action()
        {
            try
            {
                // Strings are compared by value. If both fields still match the snapshot, nothing
                // is sent and the user is told there are no changes.
                if((this.Old_Description == this.CurrentWorkOrder.Service_Description) && (this.Old_Configuration == this.CurrentWorkOrder.Configuration))
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoChanges, AppResources.OK);
                    return;
                }
                if (CrossConnectivity.Current.IsConnected)
                {
                    // The flag is rewritten in place on the shared model before the request: "0"
                    // becomes "false" and "1" becomes "true". Any other value is sent unchanged.
                    if (this.CurrentWorkOrder.Is_Installation == "0")
                        this.CurrentWorkOrder.Is_Installation = "false";
                    else if (this.CurrentWorkOrder.Is_Installation == "1")
                        this.CurrentWorkOrder.Is_Installation = "true";
                    IsBusy = true;
                    var result = await WorkOrderServiceManager.UpdateWOInfo(this.CurrentWorkOrder);
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, result, AppResources.OK);
                    // This is sent only after the result has been shown. result[0] is the new
                    // description and result[1] the new configuration.
                    MessagingCenter.Send<string, string[]>("UpdateWOInfo", "Refresh", new string[2] { CurrentWorkOrder.Service_Description, CurrentWorkOrder.Configuration });
                    await Navigation.PopAsync();
                }
                else
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
            catch (Exception ex)
            {
                // The error is shown and the page stays open, so the edit can be saved again or
                // cancelled.
                this.IsBusy = false;
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, ex.Message, AppResources.OK);
                return;
            }
        }
        private async void CancelUpdate_Action()
        {
            if (this.AcquireTapLock())
            {
                // Sends the snapshot, so a subscriber such as WOInfoViewModel restores the old
                // description and configuration. The tap lock is held until the pop finishes.
                MessagingCenter.Send<string, string[]>("UpdateWOInfo", "Refresh", new string[2] { this.Old_Description, this.Old_Configuration });
                await Navigation.PopAsync();
                this.ReleaseTapLock();
            }
        }
        #endregion
    }
}
