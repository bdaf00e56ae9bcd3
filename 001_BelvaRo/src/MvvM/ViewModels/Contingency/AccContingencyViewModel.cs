/*
 * Backs the page for accepting a contingency on a work order. The constructor stores the
 * contingency and its work order id, subscribes to a refresh message, and starts an async load.
 * That load fills the responsibility picker and asks the service whether a reason code is
 * required, which turns on exactly one of NeedReasonCode or AcceptContingency. The reason-code
 * path packs the selection into an AcceptContingencyModel and pushes AddReasonCodePage. The direct
 * path calls the accept service and, on success, messages the details view model and pops the
 * page. Each command takes the tap lock, and the method it calls releases it.
 */
using System;
using System.Collections.Generic;
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Views.ReasonCode;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Contingency
{
    /// <summary>
    /// Implements ITapLockMixin so this.AcquireTapLock and this.ReleaseTapLock can be called on it,
    /// with the mixin's state held in the TapLockMixinVars property.
    /// </summary>
    public class AccContingencyViewModel : BaseViewModel,ITapLockMixin
    {
        // Fields

        private ContingencyModel _Contingency;
        /// <summary>
        /// Items for the responsibility picker, filled by SetAcceptContingencyResponsibility from
        /// the service; null until that load finishes or if the device is offline.
        /// </summary>
        private List <ContingencyResponsibility> _PickerContingencyResponsibility;
        /// <summary>
        /// The picker's selected item; null until the user picks one, and both OpenReasonCodePage
        /// and AcceptContingency_Method answer a null selection with the validation alert.
        /// </summary>
        private ContingencyResponsibility _SelectPickerContingencyResponsibility;
        /// <summary>
        /// Free-text responsibility sent with both the reason-code model and the direct accept
        /// call; starts as an empty string rather than null.
        /// </summary>
        private string _ContingencyResponsibility = "";
        private string _NokiaComment = "";
        /// <summary>
        /// NeedReasonCode and AcceptContingency are set as opposites by the service check, and the
        /// refresh message clears both.
        /// </summary>
        private bool _NeedReasonCode;
        private bool _AcceptContingency;
        /// <summary>
        /// True only while the selected responsibility's name equals the localized "other
        /// responsibility" text, as set by PickerSelectedIndexChanged.
        /// </summary>
        private bool _DisplayOther_Responsibility;
        /// <summary>
        /// Work order id copied from Contingency.PWO_ID; used by the reason-code check, the reason
        /// code page and the accept call.
        /// </summary>
        private string _woID;

        
        public ContingencyModel Contingency
        {
            get 
            {
                return _Contingency;
            }
            set 
            {
                _Contingency = value;
                RaisePropertyChanged (() => Contingency);
            }
        }

        public List <ContingencyResponsibility> PickerContingencyResponsibility
        {
            get 
            {
                return _PickerContingencyResponsibility;
            }
            set
            {
                _PickerContingencyResponsibility = value;
                RaisePropertyChanged(() => PickerContingencyResponsibility);
            }
        }
        public ContingencyResponsibility SelectPickerContingencyResponsibility
        {
            get 
            {
                return _SelectPickerContingencyResponsibility;
            }
            set
            {
                _SelectPickerContingencyResponsibility = value;
                RaisePropertyChanged(() => SelectPickerContingencyResponsibility);
            }
        }
        public string ContingencyResponsibility
        {
            get 
            {
                return _ContingencyResponsibility;
            }
            set
            {
                _ContingencyResponsibility = value;
                RaisePropertyChanged(() => ContingencyResponsibility);
            }
        }
        public string NokiaComment
        {
            get 
            {
                return _NokiaComment;
            }
            set
            {
                _NokiaComment = value;
                RaisePropertyChanged(() => NokiaComment);
            }
        }
        public bool NeedReasonCode
        {
            get
            {
                return _NeedReasonCode;
            }
            set
            {
                _NeedReasonCode = value;
                RaisePropertyChanged(() => NeedReasonCode);
            }
        }
        public bool AcceptContingency
        {
            get
            {
                return _AcceptContingency;
            }
            set
            {
                _AcceptContingency = value;
                RaisePropertyChanged(() => AcceptContingency);
            }
        }
        public bool DisplayOther_Responsibility
        {
            get 
            {
                return _DisplayOther_Responsibility;
            }
            set
            {
                _DisplayOther_Responsibility = value;
                RaisePropertyChanged(() => DisplayOther_Responsibility);
            }
        }
        public string woID
        {
            get
            {
                return _woID;
            }
            set
            {
                _woID = value;
                RaisePropertyChanged(() => woID);
            }
        }
        /// <summary>
        /// Required by ITapLockMixin.
        /// </summary>
        public TapLockMixinVars TapLockMixinVars { get; set; }

        //Public Constructor

        public AccContingencyViewModel(ContingencyModel ContingencyAccept)
        {
            // Contingency and woID must be set before SetAcceptContingencyResponsibility runs,
            // because it reads both for the service check.
            Contingency = ContingencyAccept;
            woID = ContingencyAccept.PWO_ID;
            // A message carrying true sets both flags to false, so neither action is offered after
            // the reason-code flow reports back; a message carrying false changes nothing.
            MessagingCenter.Subscribe<string, bool>(this, "RefreshContingencyAcceptbyReason",(sender,RefreshContingency) => 
                {
                    if (RefreshContingency) 
                    {
                        AcceptContingency = false;
                        NeedReasonCode = false;
                    }
                });
            // async void, so the constructor returns before the picker list and the flags are
            // loaded.
            SetAcceptContingencyResponsibility();
        }

        //Commands.

        public Command NeedReasonCode_Clicked
        {
            get
            {
                // A new Command is built each time the getter is read; the lock, not the command
                // instance, keeps repeated taps out.
                return new Command(() =>
                {
                    // No release here, because OpenReasonCodePage releases the lock
                    // after its push completes.
                    if (this.AcquireTapLock())
                    {
                        OpenReasonCodePage();
                    }


                });
            }
        }

        public Command AcceptContingency_Clicked
        {
            get
            {
                return new Command(() =>
                {
                    // No release here, because AcceptContingency_Method releases the lock once
                    // its service call and alerts are done.
                    if (this.AcquireTapLock())
                    {
                        AcceptContingency_Method();
                    }
                });
            }
        }

        public Command PickerSelectedIndexChanged
        {
            get
            {
                // Runs when the picker selection changes and shows the extra responsibility field
                // only for the "other responsibility" entry, matched by its localized display
                // name.
                return new Command(() =>
                {
                    if (SelectPickerContingencyResponsibility.Contingency_Responsibility_NAME == AppResources.Contingency_Responsibility_NAME_Other_Responsibility)
                    {
                        DisplayOther_Responsibility = true;
                    }
                    else
                    {
                        DisplayOther_Responsibility = false;
                    }
                    
                });
            }
        }

        // Methods.
        async void OpenReasonCodePage()
        {

            // With no selection there is no responsibility id to carry forward, so the alert is
            // shown and the lock is released before returning.
            if (SelectPickerContingencyResponsibility == null)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ValidationContingency, AppResources.OK);
                this.ReleaseTapLock();
                return;
            }
            // Carries the contingency ids, the chosen responsibility id, both text fields, the
            // current user id and the mission id. The reason code page receives this as its last
            // argument, and its other slots get an empty string or null.
            var AccModelProperties = new AcceptContingencyModel
            {
                SR_WO_Contingency_SERVICE_ID = Contingency.SR_WO_Contingency_SERVICE_ID,
                Contingency_SERVICE_ID = Contingency.Contingency_SERVICE_ID,
                Contingency_Responsibility_ID = SelectPickerContingencyResponsibility.Contingency_Responsibility_ID,
                ContingencyResponsibility = ContingencyResponsibility,
                NokiaComment = NokiaComment,
                UserId = BelvaRo.Authentication.CurrentUser.UserId.ToString(),
                woID = Contingency.PWO_ID,
                Master_Missions_ID = Contingency.Master_Missions_ID
            };
            await Navigation.PushAsync(new AddReasonCodePage(AppResources.Accept_Contingency,"", null, woID, null, null, AccModelProperties));
            // Released only after the push completes, so taps during the page transition are
            // ignored.
            this.ReleaseTapLock();
        }
        private async void SetAcceptContingencyResponsibility()
        {
            // When offline, the list is not loaded and both flags keep their default false, so
            // neither action is shown and IsBusy is never set.
            if (CrossConnectivity.Current.IsConnected){
                IsBusy = true;
                // The picker list is loaded before the reason-code check, and both requests run
                // under one IsBusy span.
                PickerContingencyResponsibility = await ContingencyServiceManger.ReadGARRALIAContingencyResponsibility();
                // A true answer requires a reason code and hides the direct accept. Any other
                // answer offers the direct accept and hides the reason-code action.
                if (await ContingencyServiceManger.NeedReasonCodeContingencyAccept(woID, Contingency.Contingency_SERVICE_ID) == true)
                {
                    NeedReasonCode = true;
                    AcceptContingency = false;
                }
                else
                {
                    NeedReasonCode = false;
                    AcceptContingency = true;
                }
                IsBusy = false;
            }else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }

        private async void AcceptContingency_Method()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // A missing responsibility or responsibility id, or an id of "0" or "1", is
                // rejected with the validation message.
                if (SelectPickerContingencyResponsibility != null && SelectPickerContingencyResponsibility.Contingency_Responsibility_ID != null && SelectPickerContingencyResponsibility.Contingency_Responsibility_ID != "0" && SelectPickerContingencyResponsibility.Contingency_Responsibility_ID != "1")
                {
                    if (SelectPickerContingencyResponsibility.Contingency_Responsibility_NAME != AppResources.Contingency_Responsibility_NAME_Other_Responsibility && ContingencyResponsibility != null || ContingencyResponsibility != "")
                    {
                        // IsBusy covers only the service call; the alerts that follow are shown
                        // after it is cleared.
                        IsBusy = true;
                        var ServiceResult = await ContingencyServiceManger.AcceptContingencyService(Contingency.SR_WO_Contingency_SERVICE_ID, Contingency.Contingency_SERVICE_ID, "", "", NokiaComment, SelectPickerContingencyResponsibility.Contingency_Responsibility_ID, ContingencyResponsibility, BelvaRo.Authentication.CurrentUser.UserId.ToString(), woID, Contingency.Master_Missions_ID);
                        IsBusy = false;
                        // The service answers with text, compared in lower case. "Success" gives
                        // the success alert, the refresh message and a pop; "Error in Currency"
                        // gives the localized currency message; any other text is shown to the
                        // user as-is.
                        if (ServiceResult.ToLower() == "success")
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.Success, AppResources.OK);
                            // Tells the details view model through "RefreshContingencyAccept" to
                            // reload, before this page is popped.
                            MessagingCenter.Send<String, bool>("ContingencyDetailsViewModel", "RefreshContingencyAccept", true);
                            await Navigation.PopAsync();
                        }
                        else if (ServiceResult.ToLower() == "error in currency")
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ContingencyErrorCurrency, AppResources.OK);
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, ServiceResult, AppResources.OK);
                        }
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ValidationContingency, AppResources.OK);
                    }
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ValidationContingency, AppResources.OK);
                }
            }else
            {
                // The offline alert still falls through to the lock release below.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
            // This releases the lock taken in AcceptContingency_Clicked.
            this.ReleaseTapLock();
        }
    }
}
