/*
 * Loads one PWOID's list of iFormBuilderResult transactions and lets the user accept, reject or
 * open each one. The constructor stores the id, queues the first load and subscribes to the "IFB"
 * message. The static accept and reject commands send that message once their service call
 * returns, so the list reloads through the same BindIFBTransactionsList used by pull-to-refresh.
 * Each load resets IsNoData and IsBusy at its start and sets them from its result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelvaRo.MvvM.Models.IFB;
using BelvaRo.Base;
using BelvaRo.ServiceManager;
using Acr.UserDialogs;
using Xamarin.Forms;
using BelvaRo.Resx;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Views.IFB;
namespace BelvaRo.MvvM.ViewModels.IFB
{
    public class IFBViewModel : BaseViewModel, ITapLockMixin
    {
        bool _isRefreshing = false;
        /// <summary>
        /// The id passed to GetIFBTransactionsList on every load; it is set in the constructor
        /// before the first load is queued.
        /// </summary>
        public int PWOID { get; set; }

        List<iFormBuilderResult> _IFBTransactionsList { get; set; }
        public List<iFormBuilderResult> IFBTransactionsList
        {
            get
            {
                return _IFBTransactionsList;
            }
            set
            {
                _IFBTransactionsList = value;
                RaisePropertyChanged(() => IFBTransactionsList);
            }
        }
        bool _isNoData { get; set; }
        /// <summary>
        /// True only when the last load gave null or an empty list; it is cleared at the start of
        /// every load.
        /// </summary>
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

        #region Properties
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }
        #endregion
        
        #region ITapLockMixin Implementation

        /// <summary>
        /// Holds the state that AcquireTapLock and ReleaseTapLock use through ITapLockMixin.
        /// </summary>
        public TapLockMixinVars TapLockMixinVars { get; set; }

        #endregion

        #region Commands
        /// <summary>
        /// Each read of this getter builds a new Command; IsRefreshing stays true until the awaited
        /// reload finishes.
        /// </summary>
        public Command ListRefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                                         
                    IsRefreshing = true;

                    await BindIFBTransactionsList();

                    IsRefreshing = false;
                });
            }
        }
       
        /// <summary>
        /// The command parameter is expected to be an iFormBuilderResult; it supplies the
        /// transaction, PWO and project service ids sent to Accept.
        /// </summary>
        public static Command AcceptAudit
        {
            get
            {
                return new Command(async (item) => {

                    iFormBuilderResult selectedItem = item as iFormBuilderResult;

                    var accepted = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.IFB_AcceptAlert,AppResources.OK,AppResources.Cancel);
                    if(accepted)
                    {
                        // The loading overlay is hidden whether Accept returns or throws.
                        App.ShowLoading();
                        try
                        {
                            // GroupID is parsed with int.Parse and PWO_ID is converted with
                            // Convert.ToInt32, so "12" becomes 12; a value that cannot be parsed
                            // throws before Accept is called.
                            await IFBServiceManager.Accept(selectedItem.IFB_Transactions_ID.ToString(),int.Parse(Authentication.CurrentUser.GroupID),Authentication.CurrentUser.UserId, Convert.ToInt32(selectedItem.PWO_ID),selectedItem.Project_Services_ID);
                        }
                        finally
                        {
                            App.HideLoading();
                        }
                        // This line is reached only if Accept returned without throwing, so the
                        // success alert and the refresh message follow a completed call.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.IFB_AcceptMessage, AppResources.OK);
                    
                        // The sender is the string "IFB_RefreshList" and the message name is
                        // "IFB"; both must match the constructor's subscription for the list to
                        // reload.
                        MessagingCenter.Send<string>("IFB_RefreshList", "IFB");
                    }
                });
            }
        }

        public static Command RejectAudit
        {
            get
            {
                return new Command(async (item) => {

                    iFormBuilderResult selectedItem = item as iFormBuilderResult;
                    var accepted = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.IFB_RejectAlert,AppResources.OK,AppResources.Cancel);
                    if(accepted)
                    {
                        // Rejecting needs two confirmations: the alert and then this comment
                        // prompt. Cancelling either one stops before any service call.
                        var inputResult = await UserDialogs.Instance.PromptAsync(AppResources.IFB_RejectCommentTitle, AppResources.ATLASMessage, AppResources.OK,AppResources.Cancel,AppResources.IFB_RejectCommentPlaceHolder ,inputType: InputType.Default);
                        if(inputResult.Ok)
                        {
                            App.ShowLoading();
                            try
                            {
                                // The prompt's text, which may be empty, is sent as the rejection
                                // comment, followed by the same ids that Accept uses.
                                await IFBServiceManager.Reject(selectedItem.IFB_Transactions_ID.ToString(),inputResult.Text,int.Parse(Authentication.CurrentUser.GroupID),Authentication.CurrentUser.UserId, Convert.ToInt32(selectedItem.PWO_ID),selectedItem.Project_Services_ID);
                            }
                            finally
                            {
                                App.HideLoading();
                            }
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.IFB_RejectMessage, AppResources.OK);

                            MessagingCenter.Send<string>("IFB_RefreshList", "IFB");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Opens the details page for the tapped transaction, passing only its IFB_Transactions_ID.
        /// </summary>
        public static Command ViewDetails
        {
            get
            {
                return new Command(async (item) => {
                    iFormBuilderResult itemSelected = item as iFormBuilderResult;
                    await StaticNavigation.PushAsync(new IFBDetailsPage(itemSelected.IFB_Transactions_ID));
                });
            }
        }

        /// <summary>
        /// The lock is released on both paths, the null item and the normal one, so later taps are
        /// not blocked.
        /// </summary>
        public Command ItemClick
        {
            get
            {
                return new Command((item) => {

                    // The tap lock stops a second tap from running while one is being handled.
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
        #endregion

        #region Methods
        /// <summary>
        /// Fetches the list, stores it in the bound property and derives IsNoData from it, with
        /// IsBusy set for the duration.
        /// </summary>
        async Task BindIFBTransactionsList()
        {
            // To not show not data message at first
            IsNoData = false;

            IsBusy = true;
            
            // Fetches at most 1000 rows starting at 0; anything past that is not shown. A failed
            // request (already reported) gives null, shown as no data.
            IFBTransactionsList=await IFBServiceManager.GetIFBTransactionsList(PWOID, 0, 1000);

            // Both a null result and an empty list give the same no-data state.
            if (IFBTransactionsList == null || IFBTransactionsList.Count == 0)
            {
                IsNoData = true;
            }
            
            IsBusy = false;
        }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public IFBViewModel(int pWOID)
        {
            PWOID = pWOID;
            // The first load runs on the main thread, where BindIFBTransactionsList raises its
            // property changes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await BindIFBTransactionsList();
            });
            // The subscriber key is the string "IFB_RefreshList" rather than this instance. The
            // callback moves the reload onto the main thread because the message may be sent from
            // another thread.
            MessagingCenter.Subscribe<string>("IFB_RefreshList", "IFB", (s) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await BindIFBTransactionsList();
                });
            });
        }
    }
}
