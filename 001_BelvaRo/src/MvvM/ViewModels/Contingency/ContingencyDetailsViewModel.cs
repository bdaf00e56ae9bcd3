/*
 * Backs the detail page for one contingency. The constructor copies key values from the passed
 * model and subscribes to two MessagingCenter messages, which replace ContingencyDetails after an
 * edit or acceptance made on another page. Accept and edit are guarded by the tap lock and push
 * AcceptContingency or EditContingency with the current model. Reject prompts for a comment, calls
 * ContingencyServiceManger.RejectContingency and pops back. VisibleActionContingency controls
 * whether the action buttons show; it starts from the model's status and is changed by the refresh
 * messages.
 */
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Views.Contingency;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using System;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Contingency
{
    public class ContingencyDetailsViewModel : BaseViewModel, ITapLockMixin
    {
        #region Variables
        /// <summary>
        /// The refresh handlers assign a new ContingencyModel here instead of editing the current
        /// one, so the setter raises the change notification that bound views react to.
        /// </summary>
        private ContingencyModel _ContingencyDetails;

        public ContingencyModel ContingencyDetails
        {
            get { return _ContingencyDetails; }
            set { _ContingencyDetails = value; RaisePropertyChanged(() => ContingencyDetails); }
        }

        /// <summary>
        /// Starts true only when the model's status ID is exactly "1". The edit refresh sets it
        /// true and the accept refresh sets it false.
        /// </summary>
        private Boolean _VisibleActionContingency;

        public Boolean VisibleActionContingency
        {
            get { return _VisibleActionContingency; }
            set { _VisibleActionContingency = value; RaisePropertyChanged(() => VisibleActionContingency); }
        }

        /// <summary>
        /// Neither this nor SR_WO_Contingency_Service_ID raises change notifications. Both are set
        /// once in the constructor and are read only by the reject call.
        /// </summary>
        public string PWO_ID
        {
            get;set;
        }

        public string SR_WO_Contingency_Service_ID
        {
            get; set;
        }

        /// <summary>
        /// Copied from the model only in the constructor. The refresh handlers replace
        /// ContingencyDetails but leave this and Receipt_DATE as they were.
        /// </summary>
        private string _Failure_Date;

        public string Failure_Date
        {
            get { return _Failure_Date; }
            set { _Failure_Date = value; RaisePropertyChanged(() => Failure_Date); }
        }

        private string _Receipt_DATE;

        public string Receipt_DATE
        {
            get { return _Receipt_DATE; }
            set { _Receipt_DATE = value; RaisePropertyChanged(() => Receipt_DATE); }
        }

        public TapLockMixinVars TapLockMixinVars { get; set; }

        #endregion


        #region Tap Commands

        /// <summary>
        /// Each read of the getter builds a new Command. OnTappedAccept runs only when
        /// AcquireTapLock returns true, and OnTappedAccept releases the lock itself after the push.
        /// </summary>
        public Command Accept_Clicked
        {
            get
            {
                return new Command((item) =>
                {
                    if (this.AcquireTapLock())
                    {
                        OnTappedAccept();
                    }
                });
            }
        }

        /// <summary>
        /// Unlike accept and edit, this command calls its handler without taking the tap lock.
        /// </summary>
        public Command Reject_Clicked
        {
            get
            {
                return new Command((item) =>
                {
                    OnTappedReject();
                });
            }
        }

        public Command EditContignecy_Clicked
        {
            get
            {
                return new Command((item) =>
                {
                    if (this.AcquireTapLock())
                    {
                        OnTappedEditContingency();
                    }
                });
            }
        }
        #endregion

        #region Tapped Item
        /// <summary>
        /// ReleaseTapLock runs once PushAsync has completed, which is after the new page is shown,
        /// not when that page closes.
        /// </summary>
        private async void OnTappedAccept()
        {
            ContingencyModel data = ContingencyDetails;
            await StaticNavigation.PushAsync(new AcceptContingency(data));

            this.ReleaseTapLock();
        }

       
        /// <summary>
        /// IsBusy is raised only after the prompt closes. On cancel, it is cleared and the method
        /// returns before any service call, alert or navigation. On OK, an empty comment is sent as
        /// an empty string, and the rejected alert and page pop follow the service call.
        /// </summary>
        private async void OnTappedReject()
        {
            Acr.UserDialogs.PromptConfig config = new Acr.UserDialogs.PromptConfig();
            config.CancelText = AppResources.Cancel;
            config.OkText = AppResources.OK;
            config.Title = AppResources.RejectionComment_Msg;
            var res = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(config);
            IsBusy = true;
            if (res.Ok)
            {
                await ContingencyServiceManger.RejectContingency(PWO_ID, SR_WO_Contingency_Service_ID, (res.Text.ToString() != null && res.Text.ToString() != "" ? res.Text.ToString() : ""));
            }
            else { IsBusy = false; return; }
            IsBusy = false;

            await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.Contingency_Rejected,AppResources.OK);
            await Navigation.PopAsync();
        }

        private async void OnTappedEditContingency()
        {
            ContingencyModel data = ContingencyDetails;
           

            await StaticNavigation.PushAsync(new EditContingency(data));
           
            this.ReleaseTapLock();
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The model must not be null, because its fields are read directly. Both subscriptions use
        /// this instance as subscriber and accept any string sender, so a message sent anywhere
        /// under these names updates this page.
        /// </summary>
        public ContingencyDetailsViewModel(ContingencyModel Contingency)
        {
            ContingencyDetails = Contingency;
            PWO_ID = Contingency.PWO_ID;
            Failure_Date = Contingency.Failure_DATE;
            Receipt_DATE = Contingency.Receipt_DATE;
            SR_WO_Contingency_Service_ID = Contingency.SR_WO_Contingency_SERVICE_ID;
            VisibleActionContingency = (Contingency.WO_Contingency_STATUS_ID == "1" ? true : false);
            // The payload is "status,serviceName,serviceId", built by EditContingencyViewModel.
            // For example, "true,Generator,12" gives Status true, ServiceName "Generator" and
            // ServiceId "12". The service name must not contain a comma, or the fields
            // shift.
            MessagingCenter.Subscribe<string, String>(this, "RefreshContingencyEdit", (sender, Services) => {
                // Convert.ToBoolean accepts only "true" or "false", in any letter case, and throws
                // FormatException for other text. A payload with fewer than three fields throws
                // IndexOutOfRangeException.
                string[] Fields = Services.Split(',');
                var Status = Convert.ToBoolean(Fields[0]); 
                var ServiceName = Fields[1];
                var ServiceId = Fields[2];
               
                // A false status leaves the page unchanged. On true, the new model takes the
                // listed fields from the current one, except Contingency_SERVICE_ID and
                // Contingency_SERVICE, which come from the message. The action buttons are then
                // shown again.
                if(Status)
                {
                    ContingencyModel data = new ContingencyModel()
                    {
                        Failure_DATE = ContingencyDetails.Failure_DATE,
                        SR_WO_Contingency_SERVICE_ID = ContingencyDetails.SR_WO_Contingency_SERVICE_ID,
                        Contingency_SERVICE_ID = ServiceId,
                        Master_Missions_ID = ContingencyDetails.Master_Missions_ID,
                        WO_Contingency_STATUS_NAME = ContingencyDetails.WO_Contingency_STATUS_NAME,
                        SR_Failure_TYPES_NAME = ContingencyDetails.SR_Failure_TYPES_NAME,
                        PROJECT_SERVICES_REF = ContingencyDetails.PROJECT_SERVICES_REF,
                        SERVICE_NAME = ContingencyDetails.SERVICE_NAME,
                        Contingency_SERVICE = ServiceName,
                        QTY = ContingencyDetails.QTY,
                        SUBCO_COMMENT = ContingencyDetails.SUBCO_COMMENT,
                        Receipt_DATE = ContingencyDetails.Receipt_DATE,
                        ALU_COMMENT = ContingencyDetails.ALU_COMMENT,
                        PWO_REF = ContingencyDetails.PWO_REF,
                        CREATOR_EMAIL = ContingencyDetails.CREATOR_EMAIL,
                        PWO_ID = ContingencyDetails.PWO_ID,
                        Color_Contingency_STATUS = ContingencyDetails.Color_Contingency_STATUS
                    };
                    VisibleActionContingency = true;
                    ContingencyDetails = data;
                }
              });
            MessagingCenter.Subscribe<string, Boolean>(this, "RefreshContingencyAccept", (sender, RefreshContingency) => {

                // On true, the page shows the contingency as accepted: status name Accepted,
                // colour green and actions hidden. Here Contingency_SERVICE is taken from
                // SERVICE_NAME, and the other listed fields are copied from the current model.
                if (RefreshContingency)
                {
                    ContingencyModel data = new ContingencyModel()
                    {
                        Failure_DATE = ContingencyDetails.Failure_DATE,
                        SR_WO_Contingency_SERVICE_ID = "3",
                        WO_Contingency_STATUS_NAME = AppResources.Accepted, //update new Status 
                        Contingency_SERVICE_ID = ContingencyDetails.Contingency_SERVICE_ID,
                        Master_Missions_ID = ContingencyDetails.Master_Missions_ID,
                        SR_Failure_TYPES_NAME = ContingencyDetails.SR_Failure_TYPES_NAME,
                        PROJECT_SERVICES_REF = ContingencyDetails.PROJECT_SERVICES_REF,
                        SERVICE_NAME = ContingencyDetails.SERVICE_NAME,
                        Contingency_SERVICE = ContingencyDetails.SERVICE_NAME,
                        QTY = ContingencyDetails.QTY,
                        SUBCO_COMMENT = ContingencyDetails.SUBCO_COMMENT,
                        Receipt_DATE = ContingencyDetails.Receipt_DATE,
                        ALU_COMMENT = ContingencyDetails.ALU_COMMENT,
                        PWO_REF = ContingencyDetails.PWO_REF,
                        CREATOR_EMAIL = ContingencyDetails.CREATOR_EMAIL,
                        Color_Contingency_STATUS = Color.Green
                    };
                    VisibleActionContingency = false;
                    ContingencyDetails = data;
                }
            });
           
        }
        #endregion
    }
}
