/*
 * Drives the detail screen for one work-order milestone. The planned-date picker, actual-date
 * picker and status picker write into CurrentMilestone, and their change commands either send the
 * edit to MilestonesServiceManager or push AddReasonCodePage when a reason is required. Each
 * editable value keeps an _Old_ copy, which is the baseline for detecting a change and the value
 * restored when the server does not answer "Success". Two MessagingCenter subscriptions made in
 * the constructor handle "CancelledAddReason" and "InitMilestone", keyed by the same action names
 * that are passed to AddReasonCodePage. Each successful update shows the server response in an
 * alert and broadcasts "RefreshMilestones". Putting a milestone on hold also collects the
 * milestones linked to it through Predecessor_ID into one comma-separated list.
 */
using Acr.UserDialogs;
using BelvaRo.Base;
using BelvaRo.Configuration;
using BelvaRo.DependencyServices;
using BelvaRo.DependencyServices.DeviceInfo;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Milestones;
using BelvaRo.MvvM.Views.ReasonCode;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Milestones
{
    public class ViewMilestoneViewModel : BaseViewModel, ITapLockMixin
    {
        #region Properties
        /// <summary>
        /// _Planned_Date_DT and _Actual_Date_DT hold the value last written through the setters,
        /// while the getters reparse the model string. The change commands compare these fields,
        /// not the getters, with the _Old_ copies.
        /// </summary>
        private DateTime? _Planned_Date_DT = null;
        /// <summary>
        /// The enable flags start true, so an open work order's controls stay usable until
        /// EnableControls turns some of them off.
        /// </summary>
        private bool _Set_MS_RFS_Enabled = true;
        private bool _Enable_Planned_Date = true;
        private bool _Enable_Actual_Date = true;
        private bool _Enable_Milestone_Status = true;
        /// <summary>
        /// _Old_Planned_Date, _Old_Actual_Date and _Old_Milestone_Status are the last accepted
        /// values. Edits are detected against them, and they are restored when the server refuses a
        /// change or a reason entry is cancelled.
        /// </summary>
        private DateTime? _Old_Planned_Date;
        private DateTime? _Actual_Date_DT = null;
        private DateTime? _Old_Actual_Date;
        private PickerDictionary _Milestone_Status;
        private PickerDictionary _Old_Milestone_Status;
        /// <summary>
        /// Scratch list of milestone IDs, as strings, gathered while building an OnHold request.
        /// readRelatedHoldPredecessorMilestones replaces it with an empty list after each read, so
        /// entries don't carry over into the next status change.
        /// </summary>
        private List<string> allowedToHoldArr = new List<string>();
        private bool _Set_MS_RFS_Visible = true;
        private List<PickerDictionary> _AllMilestonesStatus;
        private string _SR_Milestone_Attribute_Name;
        private bool _Visible_Clear_Actual_Date;
        private bool _Visible_Clear_Planned_Date;
        private bool _Visible_Accept_SubcoChanges;
        private bool _Visible_Reject_SubcoChanges;
        /// <summary>
        /// Counts the milestones visited by readPredecessorMilestones in one traversal. The walk
        /// stops at 10, and the counter is reset afterwards.
        /// </summary>
        private int tempMilestonesCounter;

        /// <summary>
        /// Storage for ITapLockMixin. Because it is implemented explicitly, it can only be reached
        /// through the interface.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        public DateTime? Planned_Date_DT
        {
            set
            {
                _Planned_Date_DT = value;
                // Writes the picked date into the model in server format, or null when the date is
                // cleared, so the getter reads back what was picked.
                CurrentMilestone.Planned_Date = _Planned_Date_DT != null ? _Planned_Date_DT.Value.ToString(AppConfiguration.ServerDateFormat) : null;
                RaisePropertyChanged(() => Planned_Date_DT);
            }
            get
            {
                // Reads from the model rather than the backing field, so a change made directly on
                // CurrentMilestone.Planned_Date also shows here. An empty or null string means no
                // date.
                if (string.IsNullOrEmpty(CurrentMilestone.Planned_Date))
                    return null;
                return DeviceInfo.ConvertToShortDateTime(CurrentMilestone.Planned_Date);
            }
        }

        public DateTime? Actual_Date_DT
        {
            set
            {
                _Actual_Date_DT = value;
                // Same pattern as the planned date: the model's Actual_Date string is the value
                // the getter and the server calls use.
                CurrentMilestone.Actual_Date = _Actual_Date_DT != null ? _Actual_Date_DT.Value.ToString(AppConfiguration.ServerDateFormat) : null;
                RaisePropertyChanged(() => Actual_Date_DT);
            }
            get
            {
                if (string.IsNullOrEmpty(CurrentMilestone.Actual_Date))
                    return null;
                return DeviceInfo.ConvertToShortDateTime(CurrentMilestone.Actual_Date);
            }
        }

        public PickerDictionary Milestone_Status
        {
            set
            {
                _Milestone_Status = value;
                RaisePropertyChanged(() => Milestone_Status);
            }
            get
            {
                return _Milestone_Status;
            }
        }

        public bool Set_MS_RFS_Visible
        {
            set
            {
                _Set_MS_RFS_Visible = value;
                RaisePropertyChanged(() => Set_MS_RFS_Visible);
            }

            get
            {
                // Hidden once the milestone is RFS, or when set to false (a closed work order).
                return _Set_MS_RFS_Visible && CurrentMilestone.Is_RFS != 1;
            }
        }

        /// <summary>
        /// Turned off when "InitMilestone" reports status "3" for a ChangeStatus action.
        /// </summary>
        public bool Set_MS_RFS_Enabled
        {
            set
            {
                _Set_MS_RFS_Enabled = value;
                RaisePropertyChanged(() => Set_MS_RFS_Enabled);
            }

            get
            {
                return _Set_MS_RFS_Enabled;
            }
        }

        /// <summary>
        /// Picker source built by FillMilestoneStatus in the constructor.
        /// </summary>
        public List<PickerDictionary> AllMilestonesStatus
        {
            get
            {
                return _AllMilestonesStatus;
            }
            set
            {
                _AllMilestonesStatus = value;
                RaisePropertyChanged(() => AllMilestonesStatus);
            }
        }

        /// <summary>
        /// Bound copy of CurrentMilestone.SR_Milestone_Attribute_Name. Code that changes the
        /// model's attribute copies the new name here so the label updates.
        /// </summary>
        public string SR_Milestone_Attribute_Name
        {
            set
            {
                _SR_Milestone_Attribute_Name = value;
                RaisePropertyChanged(() => SR_Milestone_Attribute_Name);
            }
            get
            {
                return _SR_Milestone_Attribute_Name;
            }
        }

        /// <summary>
        /// Most edits on this screen are written straight into CurrentMilestone through the date
        /// setters and the attribute updates.
        /// </summary>
        public MilestoneModel CurrentMilestone { get; set; }
        public List<MilestoneModel> AllWOMilestones { get; set; }
        /// <summary>
        /// The entry in AllWOMilestones whose SR_WO_Milestone_ID equals
        /// CurrentMilestone.Predecessor_ID, or null. ChangeActualDate checks date order against it
        /// while it is set.
        /// </summary>
        public MilestoneModel PredecessorMilestone { get; set; }

        public bool Visible_Clear_Actual_Date
        {
            set
            {
                _Visible_Clear_Actual_Date = value;
                RaisePropertyChanged(() => Visible_Clear_Actual_Date);
            }
            get
            {
                return _Visible_Clear_Actual_Date;
            }
        }

        public bool Visible_Clear_Planned_Date
        {
            set
            {
                _Visible_Clear_Planned_Date = value;
                RaisePropertyChanged(() => Visible_Clear_Planned_Date);
            }
            get
            {
                return _Visible_Clear_Planned_Date;
            }
        }

        /// <summary>
        /// Each get returns a new Command. The picker binding has already set _Planned_Date_DT
        /// through the setter, so comparing it with _Old_Planned_Date filters out events that leave
        /// the date unchanged.
        /// </summary>
        public Command PlannedDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    if (_Old_Planned_Date != _Planned_Date_DT)
                    {
                        ChangePlannedDate();
                    }
                });
            }
        }

        public Command ActualDate_DateChanged
        {
            get
            {
                return new Command((ar) =>
                {
                    if (_Old_Actual_Date != _Actual_Date_DT)
                    {
                        ChangeActualDate();
                    }
                });
            }
        }

        /// <summary>
        /// Runs ChangeStatus only when the picked entry differs from the stored baseline entry.
        /// </summary>
        public Command MilestoneStatus_SelectedIndexChanged
        {
            get
            {
                return new Command(() =>
                {
                    if (_Old_Milestone_Status != _Milestone_Status)
                    {
                        ChangeStatus();
                    }
                });
            }
        }

        /// <summary>
        /// Passes "1", the accept action code used by Accept_RejectSubcoChanges and the server
        /// call.
        /// </summary>
        public Command AcceptSubcoChanges
        {
            get
            {
                return new Command(() =>
                {
                    Accept_RejectSubcoChanges("1");
                });
            }
        }

        /// <summary>
        /// Passes "0", the reject action code, which requires a rejection comment.
        /// </summary>
        public Command RejectSubcoChanges
        {
            get
            {
                return new Command(() =>
                {
                    Accept_RejectSubcoChanges("0");
                });
            }
        }

        public Command SetMilestoneRFS
        {
            get
            {
                return new Command(() =>
                {
                    UpdateWOMilestoneRFS();
                });
            }
        }

        /// <summary>
        /// Static, so it can be bound without an instance. The command parameter is cast to
        /// ViewMilestoneViewModel by ClearActualDate, and the date is cleared on that object.
        /// </summary>
        public static Command ClearActualDateCommand
        {
            get
            {
                return new Command((item) =>
                {
                    new ViewMilestoneViewModel().ClearActualDate(item);
                });
            }
        }

        public static Command ClearPlannedDateCommand
        {
            get
            {
                return new Command((item) =>
                {
                    new ViewMilestoneViewModel().ClearPlannedDate(item);
                });
            }
        }

        public bool Enable_Planned_Date
        {
            set
            {
                _Enable_Planned_Date = value;
                RaisePropertyChanged(() => Enable_Planned_Date);
            }

            get
            {
                return _Enable_Planned_Date;
            }
        }

        public bool Enable_Actual_Date
        {
            set
            {
                _Enable_Actual_Date = value;
                RaisePropertyChanged(() => Enable_Actual_Date);
            }

            get
            {
                return _Enable_Actual_Date;
            }
        }

        public bool Enable_Milestone_Status
        {
            set
            {
                _Enable_Milestone_Status = value;
                RaisePropertyChanged(() => Enable_Milestone_Status);
            }

            get
            {
                return _Enable_Milestone_Status;
            }
        }

        public bool Visible_Accept_SubcoChanges
        {
            set
            {
                _Visible_Accept_SubcoChanges = value;
                RaisePropertyChanged(() => Visible_Accept_SubcoChanges);
            }
            get
            {
                return _Visible_Accept_SubcoChanges;
            }
        }

        public bool Visible_Reject_SubcoChanges
        {
            set
            {
                _Visible_Reject_SubcoChanges = value;
                RaisePropertyChanged(() => Visible_Reject_SubcoChanges);
            }
            get
            {
                return _Visible_Reject_SubcoChanges;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every model reference null. The static clear commands use it only to reach the
        /// private clear methods, which act on the item they are given.
        /// </summary>
        public ViewMilestoneViewModel()
        {

        }

        /// <summary>
        /// IsBusy stays raised while the picker list, model references and baselines are set up.
        /// The order matters: Planned_Date_DT and Actual_Date_DT read this.CurrentMilestone, so the
        /// baselines can only be seeded after it is assigned.
        /// </summary>
        public ViewMilestoneViewModel(MilestoneModel CurrentMilestone, List<MilestoneModel> AllWOMilestones, int Project_Services_Count)
        {
            IsBusy = true;

            AllMilestonesStatus = FillMilestoneStatus();

            // Selects the picker entry whose ID equals the model's status. A status that matches
            // none of the three entries leaves Milestone_Status null.
            Milestone_Status = AllMilestonesStatus.Where(m => m.ID == CurrentMilestone.SR_Milestone_Status_ID).FirstOrDefault();

            this.CurrentMilestone = CurrentMilestone;
            this.AllWOMilestones = AllWOMilestones;
            // The lookup needs AllWOMilestones, so it runs after that property is assigned.
            PredecessorMilestone = AllWOMilestones.Where(ms => ms.SR_WO_Milestone_ID == CurrentMilestone.Predecessor_ID).FirstOrDefault();

            // Seeds both the backing field and the baseline from the model, so the first
            // DateChanged event counts as a change only if a different date is picked.
            _Old_Planned_Date = _Planned_Date_DT = Planned_Date_DT;
            _Old_Actual_Date = _Actual_Date_DT = Actual_Date_DT;
            _Old_Milestone_Status = Milestone_Status;
            SR_Milestone_Attribute_Name = CurrentMilestone.SR_Milestone_Attribute_Name;

            // A closed work order (Is_Closed_WO == 1) gets every control disabled or hidden.
            // Otherwise EnableControls derives the flags from the current dates and the Subco
            // fields.
            if (CurrentMilestone.Is_Closed_WO == 1)
            {
                Enable_Milestone_Status = false;
                Enable_Planned_Date = false;
                Enable_Actual_Date = false;
                Visible_Accept_SubcoChanges = false;
                Visible_Reject_SubcoChanges = false;
                Set_MS_RFS_Visible = false;
                Visible_Clear_Planned_Date = false;
                Visible_Clear_Actual_Date = false;
            }
            else
                EnableControls();

            IsBusy = false;

            // Restores the baseline for whichever action's reason entry was cancelled. The date
            // setters also write the restored value back into the model.
            MessagingCenter.Subscribe<string, string>(this, "CancelledAddReason", (sender, ReasonType) =>
            {
                if (ReasonType == "DelayActualDate")
                    Actual_Date_DT = _Old_Actual_Date;
                else if (ReasonType == "ChangePlannedDate")
                    Planned_Date_DT = _Old_Planned_Date;
                else if (ReasonType == "ChangeStatus")
                    Milestone_Status = _Old_Milestone_Status;
            }, null);

            // actions holds the action name first and a status ID second. Only the ChangeStatus
            // branch reads the ID.
            MessagingCenter.Subscribe<string, string[]>(this, "InitMilestone", (sender, actions) =>
            {
                string Action = actions[0];
                string StrNewStatusID = actions[1];

                if (Action == "ChangeStatus")
                {
                    Set_MS_RFS_Enabled = StrNewStatusID == "3" ? false : true;

                    // Dropping the predecessor reference makes ChangeActualDate skip its
                    // predecessor checks from then on, because those checks require
                    // PredecessorMilestone to be non-null.
                    if (PredecessorMilestone != null && PredecessorMilestone.SR_WO_Milestone_ID != 0)
                        PredecessorMilestone = null;

                    // For status "2" or "3", the actual date is cleared in the model and its clear
                    // button is hidden.
                    if (StrNewStatusID == "2" || StrNewStatusID == "3")
                    {
                        Actual_Date_DT = null;
                        Visible_Clear_Actual_Date = false;
                    }
                }
                else if (Action == "DelayActualDate")
                {
                    // Marks the milestone as completed not on time (attribute 2) and locks the
                    // planned date once an actual date exists.
                    CurrentMilestone.SR_Milestone_Attribute_Id = 2;
                    CurrentMilestone.SR_Milestone_Attribute_Name = AppResources.MS_Attribute_CompletedNotOnTime;
                    SR_Milestone_Attribute_Name = CurrentMilestone.SR_Milestone_Attribute_Name;

                    Enable_Planned_Date = Actual_Date_DT != null ? false : true;
                    Visible_Clear_Planned_Date = Enable_Planned_Date;

                    Visible_Clear_Actual_Date = true;
                }
                else if (Action == "ChangePlannedDate")
                {
                    // The actual date can be edited only while a planned date exists.
                    Enable_Actual_Date = Planned_Date_DT != null ? true : false;
                    Visible_Clear_Planned_Date = false;
                }
                else if (Action == "AcceptMilestone")
                {
                    // Hides both Subco buttons and copies Subco_Date into the actual date, the
                    // same steps the direct accept path in Accept_RejectSubcoChanges takes.
                    Visible_Accept_SubcoChanges = false;
                    Visible_Reject_SubcoChanges = false;

                    Actual_Date_DT = DeviceInfo.ConvertToShortDateTime(CurrentMilestone.Subco_Date);
                }
            }, null);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Derives the enable flags and clear-button flags from the dates. It only ever switches
        /// Enable flags off; the callers turn them back on. The last two assignments recompute both
        /// clear buttons, overriding the first branch. Example: with both dates set, the planned
        /// date is disabled, so its clear button hides, and the actual clear button shows if the
        /// actual date is still enabled. With no planned date, the actual date is disabled and
        /// neither clear button shows.
        /// </summary>
        private void EnableControls()
        {
            if (Actual_Date_DT != null)
            {
                Enable_Planned_Date = false;

                Visible_Clear_Planned_Date = false;
                Visible_Clear_Actual_Date = true;
            }

            if (Planned_Date_DT == null)
                Enable_Actual_Date = false;

            Visible_Clear_Planned_Date = Planned_Date_DT != null && Enable_Planned_Date ? true : false;
            Visible_Clear_Actual_Date = Actual_Date_DT != null && Enable_Actual_Date ? true : false;

            // The Subco buttons are recomputed only while Is_Confirmed is 0; otherwise they keep
            // their previous values. Accept shows when a Subco date exists, and Reject shows
            // unless SR_Subco_Status_ID is 1.
            if (CurrentMilestone.Is_Confirmed == 0)
            {
                Visible_Accept_SubcoChanges = !string.IsNullOrEmpty(CurrentMilestone.Subco_Date) ? true : false;
                Visible_Reject_SubcoChanges = CurrentMilestone.SR_Subco_Status_ID == 1 ? false : true;
            }
        }

        /// <summary>
        /// The setter has already written the new date into CurrentMilestone.Planned_Date. So
        /// isSameDate is true when the new date equals Sent_Planned_date, and that case goes to
        /// AddReasonCodePage with action "ChangePlannedDate" instead of to the server.
        /// </summary>
        private async void ChangePlannedDate()
        {
            IsBusy = true;

            bool isSameDate = false;
            if (!string.IsNullOrEmpty(CurrentMilestone.Planned_Date) && CurrentMilestone.Planned_Date == CurrentMilestone.Sent_Planned_date)
                isSameDate = true;

            // Formats with the invariant culture so the server string doesn't depend on device
            // settings. A cleared date is sent as an empty string.
            string StrPlannedDate = _Planned_Date_DT != null ? _Planned_Date_DT.Value.ToString(AppConfiguration.ServerDateFormat, CultureInfo.InvariantCulture) : "";

            if (isSameDate)
            {
                IsBusy = false;
                await Navigation.PushAsync(new AddReasonCodePage(AppResources.ReasonType_ChangePlannedDate, "ChangePlannedDate", CurrentMilestone.SR_WO_Milestone_ID.ToString(), CurrentMilestone.PWO_ID.Value.ToString(), StrPlannedDate, CurrentMilestone.Milestone_Name, null));
            }
            else
            {
                string response = await MilestonesServiceManager.UpdatePlannedDate(CurrentMilestone.SR_WO_Milestone_ID, StrPlannedDate);
                IsBusy = false;

                // Any response other than "Success" rolls the date back to the baseline without an
                // alert. The setter writes the old value into the model as well.
                if (response != "Success")
                    Planned_Date_DT = _Old_Planned_Date;
                else
                {
                    // The accepted date becomes the new baseline before the control flags are
                    // rebuilt.
                    _Old_Planned_Date = Planned_Date_DT;

                    // Clearing the planned date disables the actual date and resets the attribute
                    // to 0 / "N/A". Setting a date recomputes the attribute from the date and
                    // Is_Rescheduled.
                    if (Planned_Date_DT == null)
                    {
                        Enable_Actual_Date = false;
                        Visible_Clear_Planned_Date = false;
                        CurrentMilestone.SR_Milestone_Attribute_Id = 0;
                        CurrentMilestone.SR_Milestone_Attribute_Name = "N/A";
                    }
                    else
                    {
                        Enable_Actual_Date = true;
                        ChangeMilestoneAttribute();
                    }

                    EnableControls();

                    SR_Milestone_Attribute_Name = CurrentMilestone.SR_Milestone_Attribute_Name;
                    IsBusy = false;
                    // The alert shows the server response, which is "Success" on this path, and
                    // then RefreshMilestones is broadcast.
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, response, AppResources.OK);
                    MessagingCenter.Send<string, bool>("ViewMilestone", "RefreshMilestones", true);
                }
            }
        }

        /// <summary>
        /// The predecessor checks apply only when the milestone has a predecessor that was found
        /// and its own status isn't CancelledNA. The predecessor must have an actual date, and that
        /// date must not be later than the new one. _Actual_Date_DT is nullable, so the later-than
        /// test is false for a cleared date.
        /// </summary>
        private async void ChangeActualDate()
        {
            IsBusy = true;

            if (CurrentMilestone.Predecessor_ID != 0 && PredecessorMilestone != null && CurrentMilestone.SR_Milestone_Status_ID != (int)PickerDictionary.Milestone_Status.CancelledNA)
            {
                if (PredecessorMilestone.Actual_Date == "")
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.MS_Enter_Actual_Date + " (" + PredecessorMilestone.Milestone_Name + ")", AppResources.OK);
                    return;
                }
                else if (DeviceInfo.ConvertToShortDateTime(PredecessorMilestone.Actual_Date) > _Actual_Date_DT)
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.MS_Predecessor_ActualDate + " ( " + PredecessorMilestone.Milestone_Name + ")", AppResources.OK);
                    return;
                }
            }

            //Entered Completed on date
            string StrActualDate = _Actual_Date_DT != null ? _Actual_Date_DT.Value.ToString(AppConfiguration.ServerDateFormat, CultureInfo.InvariantCulture) : "";
            // This is a lifted comparison, so it is false if either date is null. Example: an
            // actual date two days after the planned date goes to the reason page with
            // "DelayActualDate"; an earlier or cleared actual date goes straight to the server.
            if (_Actual_Date_DT > _Planned_Date_DT)
            {
                IsBusy = false;
                await Navigation.PushAsync(new AddReasonCodePage(AppResources.ReasonType_DelayActualDate, "DelayActualDate", CurrentMilestone.SR_WO_Milestone_ID.ToString(), CurrentMilestone.PWO_ID.ToString(), StrActualDate, CurrentMilestone.Milestone_Name, null));
            }
            else
            {
                string response = await MilestonesServiceManager.UpdateActualDate(CurrentMilestone.SR_WO_Milestone_ID, StrActualDate);
                IsBusy = false;

                // A refused update puts the baseline actual date back into the picker and the
                // model.
                if (response != "Success")
                    Actual_Date_DT = _Old_Actual_Date;
                else
                {
                    _Old_Actual_Date = Actual_Date_DT;

                    // A saved actual date locks the planned date and marks the milestone completed
                    // on time (attribute 1). Clearing it unlocks the planned date and recomputes
                    // the attribute from the plan.
                    if (Actual_Date_DT != null)
                    {
                        Enable_Planned_Date = false;
                        Visible_Clear_Actual_Date = true;
                    }
                    else
                        Enable_Planned_Date = true;

                    if (Actual_Date_DT == null)
                    {
                        Visible_Clear_Actual_Date = false;
                        ChangeMilestoneAttribute();
                    }
                    else
                    {
                        Visible_Clear_Actual_Date = true;
                        CurrentMilestone.SR_Milestone_Attribute_Id = 1;
                        CurrentMilestone.SR_Milestone_Attribute_Name = AppResources.MS_Attribute_CompletedOnTime;
                    }

                    // EnableControls runs after the flags above, so the clear buttons match the
                    // new enable state.
                    EnableControls();

                    SR_Milestone_Attribute_Name = CurrentMilestone.SR_Milestone_Attribute_Name;
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, response, AppResources.OK);
                    MessagingCenter.Send<string, bool>("ViewMilestone", "RefreshMilestones", true);
                }
            }
        }

        /// <summary>
        /// Builds the list of milestone IDs to update. For OnHold it is the current milestone plus
        /// the dependents collected by readRelatedHoldPredecessorMilestones; otherwise it is just
        /// the current milestone. OnHold and CancelledNA go to AddReasonCodePage with the
        /// comma-separated list and the status ID. Other statuses are sent to the server directly.
        /// </summary>
        private async void ChangeStatus()
        {
            IsBusy = true;
            string response;
            int StatusID = Milestone_Status.ID;
            string MilestonesList = "";

            if (StatusID == (int)PickerDictionary.Milestone_Status.OnHold)
            {
                // Adding the current ID first puts it at the head of the list. Example: current
                // 10, with dependent 11 whose own dependent is 12, none on hold, gives "10,11,12".
                allowedToHoldArr.Add(CurrentMilestone.SR_WO_Milestone_ID.ToString());
                MilestonesList = readRelatedHoldPredecessorMilestones();
            }
            else
            {
                MilestonesList = CurrentMilestone.SR_WO_Milestone_ID.ToString();
            }

            String[] milestonesArr = MilestonesList.Split(',');

            if (MilestonesList.Length == 0)
            {
                IsBusy = false;
                return;
            }
            else if (StatusID == (int)PickerDictionary.Milestone_Status.OnHold || StatusID == (int)PickerDictionary.Milestone_Status.CancelledNA)
            {
                // Only CancelledNA is refused here, and only when a listed milestone is RFS. For
                // CancelledNA the list holds just the current milestone, which is looked up in
                // AllWOMilestones.
                for (int i = 0; i < milestonesArr.Length; i++)
                {
                    if (StatusID == (int)PickerDictionary.Milestone_Status.CancelledNA && AllWOMilestones.Where(ms => ms.SR_WO_Milestone_ID == Int32.Parse(milestonesArr[i])).FirstOrDefault().Is_RFS == 1)
                    {
                        IsBusy = false;
                        await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.CannotChangeMilestoneStatus, AppResources.OK);
                        Milestone_Status = _Old_Milestone_Status;
                        return;
                    }
                }
                IsBusy = false;
                await Navigation.PushAsync(new AddReasonCodePage(AppResources.ReasonType_ChangeStatus, "ChangeStatus", MilestonesList, CurrentMilestone.PWO_ID.Value.ToString(), StatusID.ToString(), CurrentMilestone.Milestone_Name, null));
            }
            else
            {
                // A non-"Success" response puts the picker back on the baseline status.
                response = await MilestonesServiceManager.UpdateWOMilestoneStatus(MilestonesList, Milestone_Status.ID.ToString());

                if (response != "Success")
                    Milestone_Status = _Old_Milestone_Status;
                else
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, response, AppResources.OK);
                    MessagingCenter.Send<string, bool>("ViewMilestone", "RefreshMilestones", true);
                }
            }
            // Clears IsBusy on the failure path, which has no reset of its own.
            IsBusy = false;
        }

        /// <summary>
        /// Picks the attribute from the planned date: a past date gives Delayed (5); otherwise
        /// Is_Rescheduled == 1 gives rescheduled (4); otherwise Planned (3). A null planned date
        /// makes the first comparison false, so the result falls through to the Is_Rescheduled
        /// test.
        /// </summary>
        private void ChangeMilestoneAttribute()
        {
            if (Planned_Date_DT < DateTime.Now)
            {
                CurrentMilestone.SR_Milestone_Attribute_Id = 5;
                CurrentMilestone.SR_Milestone_Attribute_Name = AppResources.MS_Attribute_Delayed;
            }
            else if (CurrentMilestone.Is_Rescheduled == 1)
            {
                CurrentMilestone.SR_Milestone_Attribute_Id = 4;
                CurrentMilestone.SR_Milestone_Attribute_Name = AppResources.MS_Attribute_ReScheduled;
            }
            else
            {
                CurrentMilestone.SR_Milestone_Attribute_Id = 3;
                CurrentMilestone.SR_Milestone_Attribute_Name = AppResources.MS_Attribute_Planned;
            }
        }

        /// <summary>
        /// action "1" accepts the Subco date and "0" rejects it. An accept whose Subco date is
        /// later than the planned date goes to AddReasonCodePage, and the "InitMilestone" handler
        /// applies the result. Any other accept goes straight to the server with an empty comment.
        /// </summary>
        private async void Accept_RejectSubcoChanges(string action)
        {
            string rejectionComment = "";
            if (action == "1")
            {
                if (DeviceInfo.ConvertToShortDateTime(CurrentMilestone.Subco_Date) > Planned_Date_DT)
                {
                    IsBusy = false;
                    await Navigation.PushAsync(new AddReasonCodePage(AppResources.ReasonType_AcceptMilestone, "AcceptMilestone", CurrentMilestone.SR_WO_Milestone_ID.ToString(), CurrentMilestone.PWO_ID.Value.ToString(), "Accept", CurrentMilestone.Milestone_Name, null));
                    return;
                }
            }
            else
            {
                // The prompt can't be cancelled. An empty or unconfirmed comment still stops the
                // rejection below with a "comment required" alert.
                PromptConfig p = new PromptConfig { Message = AppResources.RejectionComment_Msg, OkText = AppResources.Reject, Title = AppResources.ATLASMessage, IsCancellable = false };
                PromptResult r = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(p);

                if (r.Ok)
                {
                    rejectionComment = r.Text;
                }
            }

            if (string.IsNullOrEmpty(rejectionComment) && action == "0")
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.RejectionComment_Required, AppResources.OK);
                return;
            }

            IsBusy = true;

            string response = await MilestonesServiceManager.Accept_RejectMilestone(CurrentMilestone.SR_WO_Milestone_ID, action, rejectionComment);
            IsBusy = false;

            // Only a successful response changes state: both buttons hide, and an accept copies
            // Subco_Date into the actual date through the setter, which writes it into the model.
            if (response == "Success")
            {
                Visible_Accept_SubcoChanges = false;
                Visible_Reject_SubcoChanges = false;

                if (action == "1")
                {
                    Actual_Date_DT = DeviceInfo.ConvertToShortDateTime(CurrentMilestone.Subco_Date);
                }
                IsBusy = false;

                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, response, AppResources.OK);
                MessagingCenter.Send<string, bool>("ViewMilestone", "RefreshMilestones", true);
            }
        }

        /// <summary>
        /// Sends the RFS flag "1" for this milestone and work order. On success the model is marked
        /// RFS, which also hides the button through the Set_MS_RFS_Visible getter.
        /// </summary>
        private async void UpdateWOMilestoneRFS()
        {
            IsBusy = true;
            string response = await MilestonesServiceManager.UpdateWOMilestoneRFS(CurrentMilestone.SR_WO_Milestone_ID, "1", CurrentMilestone.PWO_ID.Value);
            IsBusy = false;
            if (response == "Success")
            {
                CurrentMilestone.Is_RFS = 1;
                CurrentMilestone.Is_Milestone_RFS = AppResources.Yes;
                Set_MS_RFS_Visible = false;

                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, response, AppResources.OK);
                MessagingCenter.Send<string, bool>("ViewMilestone", "RefreshMilestones", true);
            }
        }

        /// <summary>
        /// Acts on the view model passed as item. Setting its actual date to null writes null into
        /// its model, and ChangeActualDate runs only if that model's baseline wasn't already null.
        /// </summary>
        private void ClearActualDate(object item)
        {
            ViewMilestoneViewModel cntrl = item as ViewMilestoneViewModel;
            cntrl.Actual_Date_DT = null;
            Visible_Clear_Actual_Date = false;

            if (cntrl.Actual_Date_DT != cntrl._Old_Actual_Date)
                cntrl.ChangeActualDate();
        }

        /// <summary>
        /// Same as ClearActualDate, for the planned date and ChangePlannedDate.
        /// </summary>
        private void ClearPlannedDate(object item)
        {
            ViewMilestoneViewModel cntrl = item as ViewMilestoneViewModel;
            cntrl.Planned_Date_DT = null;
            Visible_Clear_Planned_Date = false;

            if (cntrl.Planned_Date_DT != cntrl._Old_Planned_Date)
                cntrl.ChangePlannedDate();
        }

        /// <summary>
        /// Collects the IDs of milestones reachable through Predecessor_ID links from the current
        /// one and joins them with commas, trimming the trailing comma. It relies on ChangeStatus
        /// having put the current ID in allowedToHoldArr first. It resets the list and the counter
        /// afterwards, so the next call starts empty.
        /// </summary>
        private string readRelatedHoldPredecessorMilestones()
        {
            //reset params
            string MilestonesList = "";
            //1. Check for milestones in current CTRL
            List<MilestoneModel> dependentMilestones = AllWOMilestones.Where(ms => ms.Predecessor_ID == CurrentMilestone.SR_WO_Milestone_ID).ToList();
            readPredecessorMilestones(dependentMilestones);

            //Generate array to String
            for (int i = 0; i < allowedToHoldArr.Count; i++)
            {
                MilestonesList += allowedToHoldArr[i] + ",";
            }

            //clear last ','
            MilestonesList = MilestonesList.TrimEnd(',');

            allowedToHoldArr = new List<string>();//reset array after read process done
            tempMilestonesCounter = 0; //reset milestones counter

            return MilestonesList;
        }

        /// <summary>
        /// Walks depth-first. For each item not already OnHold, it records the ID, counts the item,
        /// and recurses into the milestones that name it as predecessor before moving to the next
        /// sibling. Items already OnHold are skipped together with their dependents. It returns
        /// false for an empty list or when the counter reaches 10, and a false from a recursive
        /// call ends the whole walk. IDs recorded so far are kept, so at most 10 dependents are
        /// listed.
        /// </summary>
        private bool readPredecessorMilestones(List<MilestoneModel> items)
        {
            if (items.Count == 0)
                return false;

            foreach (MilestoneModel item in items)
            {
                if (item.SR_Milestone_Status_ID != (int)PickerDictionary.Milestone_Status.OnHold)
                {
                    int currentCtrlWOMilestoneId = item.SR_WO_Milestone_ID;
                    List<MilestoneModel> list = AllWOMilestones.Where(ms => ms.Predecessor_ID == currentCtrlWOMilestoneId).ToList();

                    // IndexOf keeps each ID once, even when a milestone is reached along several
                    // paths.
                    if (allowedToHoldArr.IndexOf(currentCtrlWOMilestoneId.ToString()) == -1)
                        allowedToHoldArr.Add(currentCtrlWOMilestoneId.ToString());

                    tempMilestonesCounter++;

                    if (tempMilestonesCounter == 10)//guard against infinite looping
                        return false;

                    // The dependents' own dependents are read before the next sibling; only the
                    // guard stops the loop.
                    if (list.Count != 0 && !readPredecessorMilestones(list))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Called to fill milestone status with initial, notstarted and progress status
        /// </summary>
        /// <returns></returns>
        private List<PickerDictionary> FillMilestoneStatus()
        {
            // Offers only Active, OnHold and CancelledNA. ChangeStatus routes the last two through
            // a reason page.
            List<PickerDictionary> list = new List<PickerDictionary>
            {
                new PickerDictionary
                {
                    ID = (int)PickerDictionary.Milestone_Status.Active,
                    Name =AppResources.Active
                },
                new PickerDictionary
                {
                    ID = (int)PickerDictionary.Milestone_Status.OnHold,
                    Name =AppResources.OnHold
                },
                new PickerDictionary
                {
                    ID = (int)PickerDictionary.Milestone_Status.CancelledNA,
                    Name =AppResources.CancelledNA
                }
            };
            return list;
        }

        /// <summary>
        /// Returns false for every back press.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            return false;
        }
        #endregion
    }
}
