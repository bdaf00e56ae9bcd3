/*
 * Edits the planned, forecast and actual dates and the status of four milestones of one project
 * site, keyed MS_B, MS_E, MS_F and MS_G, and writes each accepted edit to the server. The
 * constructor loads the milestones, stores each value as an _Old_ baseline and sets which pickers
 * and clear buttons are usable. Each change command compares a value with its baseline and calls a
 * Validate method. That method checks ordering between milestones, rolls back with an alert on a
 * breach, and then saves through a Begin method or opens AddReasonCodePage. Two MessagingCenter
 * subscriptions take the reason page's outcome and roll back or accept.
 */
using BelvaRo.Base;
using BelvaRo.DependencyServices.DeviceInfo;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.ProjectSite;
using BelvaRo.MvvM.Views;
using BelvaRo.MvvM.Views.Milestones;
using BelvaRo.MvvM.Views.ProjectSite;
using BelvaRo.MvvM.Views.ReasonCode;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.ProjectSite
{
    /// <summary>
    /// Implements ITapLockMixin so that OpenReasonsPage can call AcquireTapLock and ReleaseTapLock
    /// on this instance.
    /// </summary>
    public  class ProjectSiteMilestonesViewModel : BaseViewModel, ITapLockMixin
    {
        /// <summary>
        /// Explicit ITapLockMixin member, so it is reachable only through that interface and not as
        /// a property of the class.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        /// <summary>
        /// Static, so it is shared by every instance and must be set before the constructor runs:
        /// populateInfo reads its SR_Project_Site_ID to load milestones, and the planned and actual
        /// validators read its Is_Mandatory_Milestone, where 1 turns on extra required-date rules.
        /// </summary>
        public static ProjectSiteModel Current_ProjectSiteStatic { get; set; }

        /// <summary>
        /// Milestone with SR_Milestone_ID "5", assigned in populateInfo. Each of the four milestone
        /// setters raises PropertyChanged, so bindings re-read the whole milestone after it is
        /// replaced.
        /// </summary>
        private ProjectSiteMilesoneModel _MS_E_Milestone;
        public ProjectSiteMilesoneModel MS_E_Milestone
        {
            get { return _MS_E_Milestone; }
            set { _MS_E_Milestone = value; RaisePropertyChanged(() => MS_E_Milestone); }
        }
        /// <summary>
        /// Milestone with SR_Milestone_ID "2"; the validators keep its planned and actual dates no
        /// later than those of MS_E.
        /// </summary>
        private ProjectSiteMilesoneModel _MS_B_Milestone;
        public ProjectSiteMilesoneModel MS_B_Milestone
        {
            get { return _MS_B_Milestone; }
            set { _MS_B_Milestone = value; RaisePropertyChanged(() => MS_B_Milestone); }
        }
        /// <summary>
        /// Milestone with SR_Milestone_ID "31"; its dates may not precede those of MS_E.
        /// </summary>
        private ProjectSiteMilesoneModel _MS_F_Milestone;
        public ProjectSiteMilesoneModel MS_F_Milestone
        {
            get { return _MS_F_Milestone; }
            set { _MS_F_Milestone = value; RaisePropertyChanged(() => MS_F_Milestone); }
        }
        /// <summary>
        /// Milestone with SR_Milestone_ID "30"; it is ordered after MS_F when its IsMandatoryMSb
        /// and projectIsMandatory are both 1, otherwise after MS_E.
        /// </summary>
        private ProjectSiteMilesoneModel _MS_G_Milestone;
        public ProjectSiteMilesoneModel MS_G_Milestone
        {
            get { return _MS_G_Milestone; }
            set { _MS_G_Milestone = value; RaisePropertyChanged(() => MS_G_Milestone); }
        }
        /// <summary>
        /// Picker source for the status selectors, filled by FillMilestoneStatus before the
        /// milestones load, because populateInfo looks up each milestone's current status in this
        /// list.
        /// </summary>
        private List<PickerDictionary> _AllMilestonesStatus;
        public List<PickerDictionary> AllMilestonesStatus
        {
            get { return _AllMilestonesStatus; }
            set { _AllMilestonesStatus = value; RaisePropertyChanged(() => AllMilestonesStatus); }
        }
        /// <summary>
        /// Reads the clock on every get and raises no change notification, so a binding gets the
        /// time at the moment it reads.
        /// </summary>
        public DateTime TodayDate { get { return DateTime.Now; } }
        /// <summary>
        /// GoToReasonsPageCommand.
        /// </summary>
        /// <returns>The to reasons page command.</returns>
        public Command HoldReasonsCommand
        {
            // Builds a new Command on every read of the property; the command parameter is
            // expected to be a ProjectSiteMilesoneModel.
            get
            {
                return new Command(item => {
                    if (item == null)
                    {
                        return;
                    }
                    var _projectSiteMilestone = item as ProjectSiteMilesoneModel;
                    // Clears only the lambda's local copy of the parameter; the caller's object is
                    // untouched.
                    item = null;
                    OpenReasonsPage(_projectSiteMilestone);
                });
            }
        }
        /// <summary>
        /// Goes to hold reasons page.
        /// </summary>
        /// <param name="projectSiteMilestone">Project site milestone.</param>
        private async void OpenReasonsPage(ProjectSiteMilesoneModel projectSiteMilestone)
        {

            // The body runs only when AcquireTapLock returns true; ReleaseTapLock is called after
            // the awaited push, so the lock spans the navigation.
            if (this.AcquireTapLock())
            { 

                // Label passed to MilestoneHoldPage, written with a space where the other methods
                // use an underscore: "5" gives "MS E". Milestone "30" and any other ID fall to
                // default and pass an empty label.
                string _MilestoneType = "";
                switch (projectSiteMilestone.SR_Milestone_ID)
                {
                    case "2":
                        _MilestoneType = "MS B";
                        break;
                    case "5":
                        _MilestoneType = "MS E";
                        break;
                    case "31":
                        _MilestoneType = "MS F";
                        break;
                    default:
                        break;
                }
                // Opens the hold page with the label, an empty second argument and the milestone's
                // task-milestone ID.
                await StaticNavigation.PushAsync(new MilestoneHoldPage(_MilestoneType, "", projectSiteMilestone.SR_Project_Site_Task_Milestone_ID));

                this.ReleaseTapLock(); 
            }
        }


        /// <summary>
        /// MS_B_PlannedDate_DateChanged.
        /// </summary>
        /// <returns>The b planned date date changed.</returns>
        public Command MS_B_PlannedDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // Validation runs only when the current value differs from its baseline. When
                    // a validator rolls the field back to the baseline and the command fires
                    // again, the two are equal and nothing more happens.
                    if (MS_B_Milestone._Old_Planned_Date_DT != MS_B_Milestone._Planned_Date_DT)
                        ValidateChangePlannedDate(MS_B_Milestone, "MS_B");
                });
            }
        }
        /// <summary>
        /// MS_B_ForecastDate_DateChanged.
        /// </summary>
        /// <returns>The b forecast date date changed.</returns>
        public Command MS_B_ForecastDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // Forecast changes go to ValidateChangeForecastDate, which saves directly when
                    // its ordering checks pass and never asks for a reason code.
                    if (MS_B_Milestone._Old_Forecast_Date_DT != MS_B_Milestone._Forecast_Date_DT)
                        ValidateChangeForecastDate(MS_B_Milestone, "MS_B");
                });
            }
        }
        /// <summary>
        /// MS_B_ActualDate_DateChanged.
        /// </summary>
        /// <returns>The b actual date date changed.</returns>
        public Command MS_B_ActualDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // A null milestone, as before populateInfo has finished loading, is ignored
                    // here.
                    if (MS_B_Milestone != null)
                        if (MS_B_Milestone._Old_Actual_Date_DT != MS_B_Milestone.Actual_Date_DT)
                            ValidateChangeActualDate(MS_B_Milestone, "MS_B");
                });
            }
        }
        /// <summary>
        /// MS_B_Status_SelectedIndexChanged.
        /// </summary>
        /// <returns>The b status selected index changed.</returns>
        public Command MS_B_Status_SelectedIndexChanged
        {
            get
            {
                return new Command(() =>
                {
                    // Status edits compare the selected PickerDictionary with the baseline item;
                    // because populateInfo takes both from AllMilestonesStatus, re-selecting the
                    // original entry counts as no change.
                    if (MS_B_Milestone != null)
                        if (MS_B_Milestone._Old_Milestone_Status != MS_B_Milestone._Milestone_Status)
                            ValidateChangeMilestoneStatus(MS_B_Milestone, "MS_B");
                });
            }
        }
        /// <summary>
        /// MS_E_ForecastDate_DateChanged.
        /// </summary>
        /// <returns>The e forecast date date changed.</returns>
        public Command MS_E_ForecastDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // MS_E's forecast may not precede MS_B's and may not pass MS_F's; a failed
                    // check restores the forecast baseline.
                    if (MS_E_Milestone._Old_Forecast_Date_DT != MS_E_Milestone._Forecast_Date_DT)
                        ValidateChangeForecastDate(MS_E_Milestone, "MS_E");
                });
            }
        }
        /// <summary>
        /// MS_E_PlannedDate_DateChanged.
        /// </summary>
        /// <returns>The e planned date date changed.</returns>
        public Command MS_E_PlannedDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // For MS_E the planned date must fall on or after MS_B's and on or before
                    // MS_F's; a failed check rolls the picker back to the baseline.
                    if (MS_E_Milestone._Old_Planned_Date_DT != MS_E_Milestone.Planned_Date_DT)
                        ValidateChangePlannedDate(MS_E_Milestone, "MS_E");
                });
            }
        }
        /// <summary>
        /// MS_E_ActualDate_DateChanged.
        /// </summary>
        /// <returns>The e actual date date changed.</returns>
        public Command MS_E_ActualDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // MS_E actual changes run the longest chain in ValidateChangeActualDate: MS_B
                    // planned and actual dates required on a mandatory site, then ordering against
                    // MS_B and MS_F.
                    if (MS_E_Milestone._Old_Actual_Date_DT != MS_E_Milestone.Actual_Date_DT)
                        ValidateChangeActualDate(MS_E_Milestone, "MS_E");
                });
            }
        }
        /// <summary>
        /// MS_E_Status_SelectedIndexChanged.
        /// </summary>
        /// <returns>The e status selected index changed.</returns>
        public Command MS_E_Status_SelectedIndexChanged
        {
            get
            {
                return new Command(() =>
                {
                    // Passes "MS_E", so a hold on MS_E opens the reason page for MS_E alone; only
                    // MS_B holds are paired with another milestone.
                    if (MS_B_Milestone != null)
                        if (MS_E_Milestone._Old_Milestone_Status != MS_E_Milestone._Milestone_Status)
                            ValidateChangeMilestoneStatus(MS_E_Milestone, "MS_E");
                });
            }
        }
        /// <summary>
        /// MS_F_PlannedDate_DateChanged.
        /// </summary>
        /// <returns>The f planned date date changed.</returns>
        public Command MS_F_PlannedDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // MS_F and MS_G planned changes share this null guard and route to their own
                    // branches of ValidateChangePlannedDate.
                    if (MS_F_Milestone != null)
                        if (MS_F_Milestone._Old_Planned_Date_DT != MS_F_Milestone._Planned_Date_DT)
                            ValidateChangePlannedDate(MS_F_Milestone, "MS_F");
                });
            }
        }
        /// <summary>
        /// MS_G_PlannedDate_DateChanged.
        /// </summary>
        /// <returns>The g planned date date changed.</returns>
        public Command MS_G_PlannedDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // For MS_G the comparison partner depends on the milestone's IsMandatoryMSb
                    // and projectIsMandatory flags, both read inside the validator.
                    if (MS_G_Milestone != null)
                        if (MS_G_Milestone._Old_Planned_Date_DT != MS_G_Milestone._Planned_Date_DT)
                            ValidateChangePlannedDate(MS_G_Milestone, "MS_G");
                });
            }
        }
        /// <summary>
        /// MS_F_ForecastDate_DateChanged.
        /// </summary>
        /// <returns>The f forecast date date changed.</returns>
        public Command MS_F_ForecastDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // MS_F's forecast must be on or after MS_E's; the validator compares the two
                    // nullable dates directly.
                    if (MS_F_Milestone._Old_Forecast_Date_DT != MS_F_Milestone._Forecast_Date_DT)
                        ValidateChangeForecastDate(MS_F_Milestone, "MS_F");
                });
            }
        }
        /// <summary>
        /// MS_G_ForecastDate_DateChanged.
        /// </summary>
        /// <returns>The g forecast date date changed.</returns>
        public Command MS_G_ForecastDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // MS_G's forecast is ordered after MS_F or MS_E by the same flag test as its
                    // planned date.
                    if (MS_G_Milestone._Old_Forecast_Date_DT != MS_G_Milestone._Forecast_Date_DT)
                        ValidateChangeForecastDate(MS_G_Milestone, "MS_G");
                });
            }
        }
        /// <summary>
        /// MS_F_ActualDate_DateChanged.
        /// </summary>
        /// <returns>The f actual date date changed.</returns>
        public Command MS_F_ActualDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // An MS_F actual date needs MS_E's planned and actual dates to exist, even
                    // when the MS_F date is being cleared.
                    if (MS_F_Milestone._Old_Actual_Date_DT != MS_F_Milestone.Actual_Date_DT)
                        ValidateChangeActualDate(MS_F_Milestone, "MS_F");
                });
            }
        }
        /// <summary>
        /// MS_G_ActualDate_DateChanged.
        /// </summary>
        /// <returns>The g actual date date changed.</returns>
        public Command MS_G_ActualDate_DateChanged
        {
            get
            {
                return new Command(() =>
                {
                    // MS_G actual changes follow the MS_G planned-date rule, applied to actual
                    // dates.
                    if (MS_G_Milestone._Old_Actual_Date_DT != MS_G_Milestone.Actual_Date_DT)
                        ValidateChangeActualDate(MS_G_Milestone, "MS_G");
                });
            }
        }
        /// <summary>
        /// MS_F_Status_SelectedIndexChanged.
        /// </summary>
        /// <returns>The f status selected index changed.</returns>
        public Command MS_F_Status_SelectedIndexChanged
        {
            get
            {
                return new Command(() =>
                {
                    // MS_F and MS_G holds go to the reason page for that one milestone; other
                    // statuses are saved at once.
                    if (MS_F_Milestone != null)
                        if (MS_F_Milestone._Old_Milestone_Status != MS_F_Milestone._Milestone_Status)
                            ValidateChangeMilestoneStatus(MS_F_Milestone, "MS_F");
                });
            }
        }
        /// <summary>
        /// MS_G_Status_SelectedIndexChanged.
        /// </summary>
        /// <returns>The g status selected index changed.</returns>
        public Command MS_G_Status_SelectedIndexChanged
        {
            get
            {
                return new Command(() =>
                {
                    // Same status flow as MS_F, keyed "MS_G".
                    if (MS_G_Milestone != null)
                        if (MS_G_Milestone._Old_Milestone_Status != MS_G_Milestone._Milestone_Status)
                            ValidateChangeMilestoneStatus(MS_G_Milestone, "MS_G");
                });
            }
        }
        /// <summary>
        /// Clears the m s_ b_ actual date.
        /// </summary>
        /// <returns>The m s_ b_ actual date.</returns>
        public static Command Clear_MS_B_ActualDateCommand
        {
            // Static, so the view can bind it without an instance; the command parameter must be
            // the page's ProjectSiteMilestonesViewModel.
            get
            {
                return new Command(item =>
                {
                    // The new instance is a way to reach the private ClearActualDate; that method
                    // reads and writes through the view model passed as item. Constructing it runs
                    // the constructor, and so populateInfo, for that separate instance.
                    new ProjectSiteMilestonesViewModel().ClearActualDate(item, "MS_B");
                });
            }
        }
        /// <summary>
        /// Clears the m s_ e_ actual date.
        /// </summary>
        /// <returns>The m s_ e_ actual date.</returns>
        public static Command Clear_MS_E_ActualDateCommand
        {
            get
            {
                return new Command(item =>
                {
                    new ProjectSiteMilestonesViewModel().ClearActualDate(item, "MS_E");
                });
            }
        }
        /// <summary>
        /// Clears the m s_ f_ actual date.
        /// </summary>
        /// <returns>The m s_ f_ actual date.</returns>
        public static Command Clear_MS_F_ActualDateCommand
        {
            get
            {
                return new Command(item =>
                {
                    new ProjectSiteMilestonesViewModel().ClearActualDate(item, "MS_F");
                });
            }
        }
        /// <summary>
        /// Clears the m s_ g_ actual date.
        /// </summary>
        /// <returns>The m s_ g_ actual date.</returns>
        public static Command Clear_MS_G_ActualDateCommand
        {
            get
            {
                return new Command(item =>
                {
                    new ProjectSiteMilestonesViewModel().ClearActualDate(item, "MS_G");
                });
            }
        }
        /// <summary>
        /// Clears the m s_ b_ planned dateCommand.
        /// </summary>
        /// <returns>The m s_ b_ planned dateCommand.</returns>
        public static Command Clear_MS_B_PlannedDateCommand
        {
            get
            {
                return new Command(item =>
                {
                    // Planned-date clears go to ClearPlannedlDate, which awaits the planned
                    // validator; actual-date clears call the async void actual validator without
                    // waiting.
                    new ProjectSiteMilestonesViewModel().ClearPlannedlDate(item, "MS_B");
                });
            }
        }
        /// <summary>
        /// Clears the m s_ e_ planned dateCommand.
        /// </summary>
        /// <returns>The m s_ e_ planned dateCommand.</returns>
        public static Command Clear_MS_E_PlannedDateCommand
        {
            get
            {
                return new Command(item =>
                {
                    new ProjectSiteMilestonesViewModel().ClearPlannedlDate(item, "MS_E");
                });
            }
        }
        /// <summary>
        /// Clears the m s_ f_ planned dateCommand.
        /// </summary>
        /// <returns>The m s_ f_ planned dateCommand.</returns>
        public static Command Clear_MS_F_PlannedDateCommand
        {
            get
            {
                return new Command(item =>
                {
                    new ProjectSiteMilestonesViewModel().ClearPlannedlDate(item, "MS_F");
                });
            }
        }
        /// <summary>
        /// Clears the m s_ g_ planned dateCommand.
        /// </summary>
        /// <returns>The m s_ g_ planned dateCommand.</returns>
        public static Command Clear_MS_G_PlannedDateCommand
        {
            get
            {
                return new Command(item =>
                {
                    new ProjectSiteMilestonesViewModel().ClearPlannedlDate(item, "MS_G");
                });
            }
        }

        /// <summary>
        /// Clears the actual date.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="MilestoneType">Milestone type.</param>
        private void ClearActualDate(object item, string MilestoneType)
        {
            // item must be the page's view model; the string selects which of its four milestones
            // to clear, e.g. "MS_F" picks vm.MS_F_Milestone. An unrecognised string leaves
            // milestone null.
            var vm = item as ProjectSiteMilestonesViewModel;
            ProjectSiteMilesoneModel milestone = null;
            if (MilestoneType == "MS_B")
            {
                milestone = vm.MS_B_Milestone;
            }
            else if (MilestoneType == "MS_E")
            {
                milestone = vm.MS_E_Milestone;
            }
            else if (MilestoneType == "MS_F")
            {
                milestone = vm.MS_F_Milestone;
            }
            else if (MilestoneType == "MS_G")
            {
                milestone = vm.MS_G_Milestone;
            }
            // The date is cleared first and validated afterwards, so validation sees the null
            // value; if the baseline was already null there is nothing to save and no call is
            // made.
            milestone.Actual_Date_DT = null;
            if (milestone.Actual_Date_DT != milestone._Old_Actual_Date_DT)
            {
                // Runs on vm, not on this temporary instance, so rollbacks and control flags land
                // on the view model the page shows.
                vm.ValidateChangeActualDate(milestone, MilestoneType);
            }
        }

        /// <summary>
        /// Clears the planned date.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="MilestoneType">Milestone type.</param>
        private async void ClearPlannedlDate(object item, string MilestoneType)
        {
            // Same lookup as ClearActualDate: item is the page's view model and the key picks the
            // milestone.
            var vm = item as ProjectSiteMilestonesViewModel;
            ProjectSiteMilesoneModel milestone = null;
            if (MilestoneType == "MS_B")
            {
                milestone = vm.MS_B_Milestone;
            }
            else if (MilestoneType == "MS_E")
            {
                milestone = vm.MS_E_Milestone;
            }
            else if (MilestoneType == "MS_F")
            {
                milestone = vm.MS_F_Milestone;
            }
            else if (MilestoneType == "MS_G")
            {
                milestone = vm.MS_G_Milestone;
            }
            // If a check fails, the validator puts the baseline planned date back, so a refused
            // clear restores the date shown.
            milestone.Planned_Date_DT = null;
            if (milestone.Planned_Date_DT != milestone._Old_Planned_Date_DT)
            {
                await vm.ValidateChangePlannedDate(milestone, MilestoneType);
            }
        }



        #region -- Enable Control --

        /// <summary>
        /// Enable flags start true and clear-button flags start false, so before EnableControls
        /// first runs every picker is usable and no clear button shows.
        /// </summary>
        bool _MSB_Enable_Planned_Date = true;
        public bool MSB_Enable_Planned_Date
        {
            get { return _MSB_Enable_Planned_Date; }
            set { _MSB_Enable_Planned_Date = value; RaisePropertyChanged(() => MSB_Enable_Planned_Date); }
        }
        bool _MSE_Enable_Planned_Date = true;
        public bool MSE_Enable_Planned_Date
        {
            get { return _MSE_Enable_Planned_Date; }
            set { _MSE_Enable_Planned_Date = value; RaisePropertyChanged(() => MSE_Enable_Planned_Date); }
        }
        bool _MSF_Enable_Planned_Date = true;
        public bool MSF_Enable_Planned_Date
        {
            get { return _MSF_Enable_Planned_Date; }
            set { _MSF_Enable_Planned_Date = value; RaisePropertyChanged(() => MSF_Enable_Planned_Date); }
        }
        bool _MSG_Enable_Planned_Date = true;
        public bool MSG_Enable_Planned_Date
        {
            get { return _MSG_Enable_Planned_Date; }
            set { _MSG_Enable_Planned_Date = value; RaisePropertyChanged(() => MSG_Enable_Planned_Date); }
        }

        /// <summary>
        /// Clear-button visibility: EnableControls shows it while the milestone has a planned date
        /// and its planned picker is enabled, and BeginChangePlannedDate hides it after a cleared
        /// date is saved.
        /// </summary>
        private bool _MS_B_Visible_Clear_Planned_Date;
        public bool MS_B_Visible_Clear_Planned_Date
        {
            get { return _MS_B_Visible_Clear_Planned_Date; }
            set { _MS_B_Visible_Clear_Planned_Date = value; RaisePropertyChanged(() => MS_B_Visible_Clear_Planned_Date); }
        }

        private bool _MS_E_Visible_Clear_Planned_Date;
        public bool MS_E_Visible_Clear_Planned_Date
        {
            get { return _MS_E_Visible_Clear_Planned_Date; }
            set { _MS_E_Visible_Clear_Planned_Date = value; RaisePropertyChanged(() => MS_E_Visible_Clear_Planned_Date); }
        }

        private bool _MS_F_Visible_Clear_Planned_Date;
        public bool MS_F_Visible_Clear_Planned_Date
        {
            get { return _MS_F_Visible_Clear_Planned_Date; }
            set { _MS_F_Visible_Clear_Planned_Date = value; RaisePropertyChanged(() => MS_F_Visible_Clear_Planned_Date); }
        }

        private bool _MS_G_Visible_Clear_Planned_Date;
        public bool MS_G_Visible_Clear_Planned_Date
        {
            get { return _MS_G_Visible_Clear_Planned_Date; }
            set { _MS_G_Visible_Clear_Planned_Date = value; RaisePropertyChanged(() => MS_G_Visible_Clear_Planned_Date); }
        }

        /// <summary>
        /// Forecast pickers are enabled only while the milestone has no forecast; once a forecast
        /// is saved they are locked by BeginChangeForecastDate and EnableControls.
        /// </summary>
        bool _MSB_Enable_Forecast_Date = true;
        public bool MSB_Enable_Forecast_Date
        {
            get { return _MSB_Enable_Forecast_Date; }
            set { _MSB_Enable_Forecast_Date = value; RaisePropertyChanged(() => MSB_Enable_Forecast_Date); }
        }
        bool _MSE_Enable_Forecast_Date = true;
        public bool MSE_Enable_Forecast_Date
        {
            get { return _MSE_Enable_Forecast_Date; }
            set { _MSE_Enable_Forecast_Date = value; RaisePropertyChanged(() => MSE_Enable_Forecast_Date); }
        }
        bool _MSF_Enable_Forecast_Date = true;
        public bool MSF_Enable_Forecast_Date
        {
            get { return _MSF_Enable_Forecast_Date; }
            set { _MSF_Enable_Forecast_Date = value; RaisePropertyChanged(() => MSF_Enable_Forecast_Date); }
        }
        bool _MSG_Enable_Forecast_Date = true;
        public bool MSG_Enable_Forecast_Date
        {
            get { return _MSG_Enable_Forecast_Date; }
            set { _MSG_Enable_Forecast_Date = value; RaisePropertyChanged(() => MSG_Enable_Forecast_Date); }
        }

        /// <summary>
        /// Of the four actual-date flags, only MSE_Enable_Actual_Date is assigned after
        /// construction, by EnableControls and the InitProjectSiteMilestone handler; MSB, MSF and
        /// MSG stay true in this class.
        /// </summary>
        bool _MSB_Enable_Actual_Date = true;
        public bool MSB_Enable_Actual_Date
        {
            get { return _MSB_Enable_Actual_Date; }
            set { _MSB_Enable_Actual_Date = value; RaisePropertyChanged(() => MSB_Enable_Actual_Date); }
        }
        bool _MSE_Enable_Actual_Date = true;
        public bool MSE_Enable_Actual_Date
        {
            get { return _MSE_Enable_Actual_Date; }
            set { _MSE_Enable_Actual_Date = value; RaisePropertyChanged(() => MSE_Enable_Actual_Date); }
        }
        bool _MSF_Enable_Actual_Date = true;
        public bool MSF_Enable_Actual_Date
        {
            get { return _MSF_Enable_Actual_Date; }
            set { _MSF_Enable_Actual_Date = value; RaisePropertyChanged(() => MSF_Enable_Actual_Date); }
        }
        bool _MSG_Enable_Actual_Date = true;
        public bool MSG_Enable_Actual_Date
        {
            get { return _MSG_Enable_Actual_Date; }
            set { _MSG_Enable_Actual_Date = value; RaisePropertyChanged(() => MSG_Enable_Actual_Date); }
        }

        /// <summary>
        /// Shown when the milestone has an actual date and its actual-date picker is enabled.
        /// </summary>
        private bool _MS_B_Visible_Clear_Actual_Date;
        public bool MS_B_Visible_Clear_Actual_Date
        {
            get { return _MS_B_Visible_Clear_Actual_Date; }
            set { _MS_B_Visible_Clear_Actual_Date = value; RaisePropertyChanged(() => MS_B_Visible_Clear_Actual_Date); }
        }

        private bool _MS_E_Visible_Clear_Actual_Date;
        public bool MS_E_Visible_Clear_Actual_Date
        {
            get { return _MS_E_Visible_Clear_Actual_Date; }
            set { _MS_E_Visible_Clear_Actual_Date = value; RaisePropertyChanged(() => MS_E_Visible_Clear_Actual_Date); }
        }

        private bool _MS_F_Visible_Clear_Actual_Date;
        public bool MS_F_Visible_Clear_Actual_Date
        {
            get { return _MS_F_Visible_Clear_Actual_Date; }
            set { _MS_F_Visible_Clear_Actual_Date = value; RaisePropertyChanged(() => MS_F_Visible_Clear_Actual_Date); }
        }

        private bool _MS_G_Visible_Clear_Actual_Date;
        public bool MS_G_Visible_Clear_Actual_Date
        {
            get { return _MS_G_Visible_Clear_Actual_Date; }
            set { _MS_G_Visible_Clear_Actual_Date = value; RaisePropertyChanged(() => MS_G_Visible_Clear_Actual_Date); }
        }
        #endregion -- Enable Control --


        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSiteMilestonesViewModel"/> class.
        /// </summary>
        public ProjectSiteMilestonesViewModel()
        {
            // Starts the async load and returns without waiting, so the milestone properties stay
            // null until populateInfo completes; the change commands that check for null tolerate
            // that window.
            populateInfo();
        }
        /// <summary>
        /// Populates the info.
        /// </summary>
        private async void populateInfo()
        {
            // The status list must exist before the lookups below, which pick each milestone's
            // current status from it.
            AllMilestonesStatus = FillMilestoneStatus();
            // Marks the view model busy for the server read and the baseline setup; it is set back
            // to false once EnableControls has run.
            IsBusy = true;
            // Loads every milestone of the site in Current_ProjectSiteStatic. The list must hold
            // IDs "2", "5", "31" and "30": FirstOrDefault returns null for a missing one, and the
            // MilestoneType assignment right after it dereferences the result.
            List<ProjectSiteMilesoneModel> milestones = await ProjectSiteServiceManager.ReadProjectSiteMilesones(Current_ProjectSiteStatic.SR_Project_Site_ID);
            MS_B_Milestone = milestones.Where(ms => ms.SR_Milestone_ID == "2").FirstOrDefault();
            // MilestoneType stores the underscore key that the Begin methods and the
            // MessagingCenter handlers use to tell the four milestones apart.
            MS_B_Milestone.MilestoneType = "MS_B";
            MS_E_Milestone = milestones.Where(ms => ms.SR_Milestone_ID == "5").FirstOrDefault();
            MS_E_Milestone.MilestoneType = "MS_E";
            MS_F_Milestone = milestones.Where(ms => ms.SR_Milestone_ID == "31").FirstOrDefault();
            MS_F_Milestone.MilestoneType = "MS_F";
            MS_G_Milestone = milestones.Where(ms => ms.SR_Milestone_ID == "30").FirstOrDefault();
            MS_G_Milestone.MilestoneType = "MS_G";

            // Baselines are the values last known to the server; every validator and Begin method
            // rolls back to them, and they move forward only after a save succeeds or the
            // reason-page handler accepts a value.
            MS_B_Milestone._Old_Planned_Date_DT = MS_B_Milestone.Planned_Date_DT;
            MS_B_Milestone._Old_Forecast_Date_DT = MS_B_Milestone.Forecast_Date_DT;
            MS_B_Milestone._Old_Actual_Date_DT = MS_B_Milestone.Actual_Date_DT;
            // Finds the status entry whose ID equals the stored SR_Milestone_Status_ID; an ID
            // absent from AllMilestonesStatus leaves both status fields null.
            var _oldPicker = AllMilestonesStatus.Where(m => m.ID == MS_B_Milestone.SR_Milestone_Status_ID).FirstOrDefault();
            MS_B_Milestone._Old_Milestone_Status = _oldPicker;
            // Baseline and current status get the same instance, so the status command sees no
            // change until the user picks another entry.
            MS_B_Milestone.Milestone_Status = _oldPicker;

            MS_E_Milestone._Old_Planned_Date_DT = MS_E_Milestone.Planned_Date_DT;
            MS_E_Milestone._Old_Forecast_Date_DT = MS_E_Milestone.Forecast_Date_DT;
            MS_E_Milestone._Old_Actual_Date_DT = MS_E_Milestone.Actual_Date_DT;
            var _oldPicker1 = AllMilestonesStatus.Where(m => m.ID == MS_E_Milestone.SR_Milestone_Status_ID).FirstOrDefault();
            MS_E_Milestone._Old_Milestone_Status = _oldPicker1;
            MS_E_Milestone.Milestone_Status = _oldPicker1;

            MS_F_Milestone._Old_Planned_Date_DT = MS_F_Milestone.Planned_Date_DT;
            MS_F_Milestone._Old_Forecast_Date_DT = MS_F_Milestone.Forecast_Date_DT;
            MS_F_Milestone._Old_Actual_Date_DT = MS_F_Milestone.Actual_Date_DT;
            var _oldPicker2 = AllMilestonesStatus.Where(m => m.ID == MS_F_Milestone.SR_Milestone_Status_ID).FirstOrDefault();
            MS_F_Milestone._Old_Milestone_Status = _oldPicker2;
            MS_F_Milestone.Milestone_Status = _oldPicker2;

            MS_G_Milestone._Old_Planned_Date_DT = MS_G_Milestone.Planned_Date_DT;
            MS_G_Milestone._Old_Forecast_Date_DT = MS_G_Milestone.Forecast_Date_DT;
            MS_G_Milestone._Old_Actual_Date_DT = MS_G_Milestone.Actual_Date_DT;
            var _oldPicker3 = AllMilestonesStatus.Where(m => m.ID == MS_G_Milestone.SR_Milestone_Status_ID).FirstOrDefault();
            MS_G_Milestone._Old_Milestone_Status = _oldPicker3;
            MS_G_Milestone.Milestone_Status = _oldPicker3;

            // Runs after all four baselines are set, because it reads every milestone.
            EnableControls();
            IsBusy = false;

            // Subscriptions...
            MessagingCenter.Subscribe<string, string>(this, "CancelledAddReason_PS", (sender, Actions) =>
            {
                // Called when user leaves the page without providing a reason.
                var Reason = Actions.Split(',')[0];
                // The payload is "Reason,MilestoneType", e.g. "ChangePlannedDate,MS_E" restores
                // MS_E's planned date from its baseline.
                var MilestoneType = Actions.Split(',')[1];

                ProjectSiteMilesoneModel _CurrentMilestone = null;

                if (MilestoneType == "MS_B")
                {
                    _CurrentMilestone = MS_B_Milestone;
                }
                else if (MilestoneType == "MS_E")
                {
                    _CurrentMilestone = MS_E_Milestone;
                }
                else if (MilestoneType == "MS_F")
                {
                    _CurrentMilestone = MS_F_Milestone;
                }
                else if (MilestoneType == "MS_G")
                {
                    _CurrentMilestone = MS_G_Milestone;
                }
                else
                {
                    // An unknown milestone key returns before EnableControls, so nothing is
                    // restored or recomputed.
                    return;
                }
                // Each reason restores the fields its validator sent to the reason page:
                // ChangeMSActualPlannedDate comes from an actual date entered with no planned
                // date, so both dates are reset.
                if (Reason == "DelayActualDate")
                {
                    _CurrentMilestone.Actual_Date_DT = _CurrentMilestone._Old_Actual_Date_DT;
                }
                else if (Reason == "ChangePlannedDate")
                {
                    _CurrentMilestone.Planned_Date_DT = _CurrentMilestone._Old_Planned_Date_DT;
                }
                else if (Reason == "ChangeMSActualPlannedDate")
                {
                    _CurrentMilestone.Planned_Date_DT = _CurrentMilestone._Old_Planned_Date_DT;
                    _CurrentMilestone.Actual_Date_DT = _CurrentMilestone._Old_Actual_Date_DT;
                }
                else if (Reason == "ChangeStatus")
                {
                    // Reverts the picker to the last saved status; the status command then sees
                    // baseline and current equal and does not revalidate.
                    _CurrentMilestone.Milestone_Status = _CurrentMilestone._Old_Milestone_Status;
                }

                // Recomputed because restoring a date can change which pickers and clear buttons
                // apply.
                EnableControls();
            });

            // Called when a reason for delay date was captured.
            MessagingCenter.Subscribe<string, string[]>(this, "InitProjectSiteMilestone", (sender, actions) =>
            {
                // actions[0] is the reason, actions[1] a value and actions[2] a comma list of
                // milestone keys such as "MS_B,MS_E".
                var Reason = actions[0];
                var value = actions[1];
                var types = actions[2].Split(',');
                ProjectSiteMilesoneModel _CurrentMilestone = null;
                // Only a single-key list selects a milestone here; a two-key list leaves it null
                // until the loop below assigns one per key.
                if (types.Length == 1)
                {
                    if (types[0] == "MS_B")
                        _CurrentMilestone = MS_B_Milestone;
                    else if (types[0] == "MS_E")
                        _CurrentMilestone = MS_E_Milestone;
                    else if (types[0] == "MS_F")
                        _CurrentMilestone = MS_F_Milestone;
                    else if (types[0] == "MS_G")
                        _CurrentMilestone = MS_G_Milestone;
                }

                if (Reason == "ChangeStatus")
                {
                    // Only a value of "2" is acted on; any other ChangeStatus value skips straight
                    // to EnableControls.
                    if (value == "2")
                    {

                        // The types come from ValidateChangeMilestoneStatus. "MS_B,MS_E" or
                        // "MS_B,MS_F" means the hold was applied to both milestones in the list.
                        foreach (var type in types)
                        {
                            // When MS_B is processed, MS_E also loses its actual date and clear
                            // button, whether or not MS_E is in the list.
                            if (type == "MS_B")
                            {
                                _CurrentMilestone = MS_B_Milestone;
                                MS_E_Milestone.Actual_Date_DT = null;
                                MS_E_Visible_Clear_Actual_Date = false;
                            }
                            else if (type == "MS_E")
                                _CurrentMilestone = MS_E_Milestone;
                            else if (type == "MS_F")
                                _CurrentMilestone = MS_F_Milestone;
                            else if (type == "MS_G")
                                _CurrentMilestone = MS_G_Milestone;

                            // Each listed milestone loses its actual date on the view model; this
                            // handler sends nothing to the server.
                            _CurrentMilestone.Actual_Date_DT = null;
                            // The accepted status becomes the baseline for later rollbacks.
                            _CurrentMilestone._Old_Milestone_Status = _CurrentMilestone.Milestone_Status;
                            // Copies MS_B's new status to MS_E when MS_E's loaded status ID is not
                            // OnHold, otherwise to MS_F under the same test, setting current and
                            // baseline. Both tests read SR_Milestone_Status_ID, not the picker
                            // selection. With "MS_B,MS_E", the second pass then clears MS_E's
                            // actual date and keeps that copied status as its baseline.
                            if (type == "MS_B" && MS_E_Milestone.SR_Milestone_Status_ID != (int)PickerDictionary.Milestone_Status.OnHold)
                                MS_E_Milestone.Milestone_Status = MS_E_Milestone._Old_Milestone_Status = _CurrentMilestone.Milestone_Status;
                            else if (type == "MS_B" && MS_F_Milestone.SR_Milestone_Status_ID != (int)PickerDictionary.Milestone_Status.OnHold)
                                MS_F_Milestone.Milestone_Status = MS_F_Milestone._Old_Milestone_Status = _CurrentMilestone.Milestone_Status;
                        }
                    }
                }
                else if (Reason == "ChangePlannedDate")
                {
                    // types[0] names the milestone; any key other than MS_B, MS_E or MS_G falls
                    // through to MS_F.
                    ProjectSiteMilesoneModel _NestMilestone = null;
                    if (types[0] == "MS_B")
                        _NestMilestone = MS_B_Milestone;
                    else if (types[0] == "MS_E")
                        _NestMilestone = MS_E_Milestone;
                    else if (types[0] == "MS_G")
                        _NestMilestone = MS_G_Milestone;
                    else
                        _NestMilestone = MS_F_Milestone;

                    // The shown planned date becomes the baseline, so a later cancel or failed
                    // check no longer reverts it.
                    _NestMilestone._Old_Planned_Date_DT = _NestMilestone.Planned_Date_DT;
                    // An empty value for MS_E disables its actual-date picker; EnableControls
                    // below applies its own rule to the same flag.
                    MSE_Enable_Actual_Date = (value == "" && types[0] == "MS_E" ? false : true);

                }
                else if (Reason == "DelayActualDate" || Reason == "ChangeMSActualPlannedDate")
                {
                    ProjectSiteMilesoneModel _NestMilestone = null;
                    if (types[0] == "MS_B")
                        _NestMilestone = MS_B_Milestone;
                    else if (types[0] == "MS_E")
                        _NestMilestone = MS_E_Milestone;
                    else if (types[0] == "MS_G")
                        _NestMilestone = MS_G_Milestone;
                    else
                        _NestMilestone = MS_F_Milestone;
                    // For MS_B and MS_F, an actual date entered while no planned date exists also
                    // becomes the planned date, and the planned picker is disabled.
                    if (types[0] == "MS_B" || types[0] == "MS_F")
                    {
                        if (_NestMilestone.Actual_Date_DT != null)
                        {
                            if (_NestMilestone.Planned_Date_DT == null)
                            {
                                _NestMilestone.Planned_Date_DT = _NestMilestone.Actual_Date_DT;
                                if (_NestMilestone.MilestoneType == "MS_B")
                                {
                                    MSB_Enable_Planned_Date = false;
                                }
                                else if (_NestMilestone.MilestoneType == "MS_F")
                                {
                                    MSF_Enable_Planned_Date = false;
                                }
                            }
                        }
                    }
                    // Both baselines move to the shown values, so later checks and rollbacks start
                    // from the accepted dates.
                    _NestMilestone._Old_Planned_Date_DT = _NestMilestone.Planned_Date_DT;
                    _NestMilestone._Old_Actual_Date_DT = _NestMilestone.Actual_Date_DT;
                    // An empty value re-enables the planned picker of types[0] and any other value
                    // disables it; EnableControls right after recomputes the planned flags for all
                    // four milestones.
                    EnablePlannedDateControls(value, types[0]);

                }
                // Runs after every reason, including ones this handler does not recognise.
                EnableControls();
            });
        }

        /// <summary>
        /// Enables the controls.
        /// </summary>
        private void EnableControls()
        {
            // A planned picker locks once the milestone has both an actual and a planned date.
            // Example: MS_B with planned 1 March and actual 10 March gives false; clear either
            // date and it is true again.
            MSB_Enable_Planned_Date = (MS_B_Milestone.Actual_Date_DT != null && MS_B_Milestone.Planned_Date_DT != null ? false : true);
            MSE_Enable_Planned_Date = (MS_E_Milestone.Actual_Date_DT != null && MS_E_Milestone.Planned_Date_DT != null ? false : true);
            // MS_E's actual picker opens only when MS_E has a planned date.
            MSE_Enable_Actual_Date = (MS_E_Milestone.Planned_Date_DT != null ? true : false);
            MSF_Enable_Planned_Date = (MS_F_Milestone.Actual_Date_DT != null && MS_F_Milestone.Planned_Date_DT != null ? false : true);
            MSG_Enable_Planned_Date = (MS_G_Milestone.Actual_Date_DT != null && MS_G_Milestone.Planned_Date_DT != null ? false : true);

            // Visibility reads the enable flags set just above, so the enable lines must run
            // first.
            MS_B_Visible_Clear_Planned_Date = (MS_B_Milestone.Planned_Date_DT != null && MSB_Enable_Planned_Date == true ? true : false);
            MS_B_Visible_Clear_Actual_Date = (MS_B_Milestone.Actual_Date_DT != null && MSB_Enable_Actual_Date == true ? true : false);

            MS_E_Visible_Clear_Planned_Date = (MS_E_Milestone.Planned_Date_DT != null && MSE_Enable_Planned_Date == true ? true : false);
            MS_E_Visible_Clear_Actual_Date = (MS_E_Milestone.Actual_Date_DT != null && MSE_Enable_Actual_Date == true ? true : false);

            MS_F_Visible_Clear_Planned_Date = (MS_F_Milestone.Planned_Date_DT != null && MSF_Enable_Planned_Date == true ? true : false);
            MS_F_Visible_Clear_Actual_Date = (MS_F_Milestone.Actual_Date_DT != null && MSF_Enable_Actual_Date == true ? true : false);

            MS_G_Visible_Clear_Planned_Date = (MS_G_Milestone.Planned_Date_DT != null && MSG_Enable_Planned_Date == true ? true : false);
            MS_G_Visible_Clear_Actual_Date = (MS_G_Milestone.Actual_Date_DT != null && MSG_Enable_Actual_Date == true ? true : false);

            // Forecast pickers are tested on the Forecast_Date string rather than
            // Forecast_Date_DT; a null or empty string enables the picker.
            MSB_Enable_Forecast_Date = (string.IsNullOrEmpty(MS_B_Milestone.Forecast_Date) ? true : false);
            MSE_Enable_Forecast_Date = (string.IsNullOrEmpty(MS_E_Milestone.Forecast_Date) ? true : false);
            MSF_Enable_Forecast_Date = (string.IsNullOrEmpty(MS_F_Milestone.Forecast_Date) ? true : false);
            MSG_Enable_Forecast_Date = (string.IsNullOrEmpty(MS_G_Milestone.Forecast_Date) ? true : false);
        }


        /// <summary>
        /// Enables the planned date controls.
        /// </summary>
        /// <param name="CurrentValue">Current value.</param>
        /// <param name="milestoneType">Milestone type.</param>
        private void EnablePlannedDateControls(string CurrentValue, string milestoneType)
        {
            // A non-empty CurrentValue disables the planned picker of the named milestone and an
            // empty one enables it; a key outside the four changes nothing. Each branch returns
            // after one assignment, so one flag changes per call.
            if (CurrentValue != "")
            {
                if (milestoneType == "MS_E")
                {
                    MSE_Enable_Planned_Date = false;
                    return;
                }
                if (milestoneType == "MS_B")
                {
                    MSB_Enable_Planned_Date = false;
                    return;
                }
                if (milestoneType == "MS_F")
                {
                    MSF_Enable_Planned_Date = false;
                    return;
                }
                if (milestoneType == "MS_G")
                {
                    MSG_Enable_Planned_Date = false;
                    return;
                }
            }
            else
            {
                if (milestoneType == "MS_E")
                {
                    MSE_Enable_Planned_Date = true;
                    return;
                }
                if (milestoneType == "MS_B")
                {
                    MSB_Enable_Planned_Date = true;
                    return;
                }
                if (milestoneType == "MS_F")
                {
                    MSF_Enable_Planned_Date = true;
                    return;
                }
                if (milestoneType == "MS_G")
                {
                    MSG_Enable_Planned_Date = true;
                    return;
                }
            }

        }
        #region -- Validations for Changing Milestone Properties --
        /// <summary>
        /// Validations the on planned date changed.
        /// </summary>
        /// <returns><c>true</c>, if change planned date was validationed, <c>false</c> otherwise.</returns>
        /// <param name="CurrentMilestone">Current milestone.</param>
        /// <param name="type">Type.</param>
        private async System.Threading.Tasks.Task<bool> ValidateChangePlannedDate(ProjectSiteMilesoneModel CurrentMilestone, string type)
        {
            // An Is_Mandatory_Milestone of 1 adds the checks that tie MS_E to MS_B; other values
            // skip them.
            int _IsMandatory = Current_ProjectSiteStatic.Is_Mandatory_Milestone;
            // Server form of the new planned date in ServerDateFormat with the invariant culture,
            // or "" when the date is cleared; the MS_B, MS_F and MS_G checks test this "" to
            // detect a clear.
            string _selectedPlannedDate = CurrentMilestone.Planned_Date_DT == null ? "" : CurrentMilestone.Planned_Date_DT.Value.ToString(BelvaRo.Configuration.AppConfiguration.ServerDateFormat, System.Globalization.CultureInfo.InvariantCulture);
            // These two values decide below whether the change needs a reason code.
            bool _IsRescheduled = CurrentMilestone.Is_Rescheduled;
            string _Initial_Planned_date = CurrentMilestone.Initial_Planned_date;

            // MS_E must fall between MS_B and MS_F. A comparison with a null nullable DateTime is
            // false in C#, so an ordering check passes when the other milestone has no date: with
            // MS_B empty and mandatory off, any MS_E date is accepted.
            if (type == "MS_E")
            {
                var _milestone = MS_B_Milestone.Planned_Date_DT;
                if (_milestone == null && _IsMandatory == 1)
                {
                    MS_E_Milestone.Planned_Date_DT = MS_E_Milestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_B_PlannedDate_Required, AppResources.OK);
                    return false;
                }
                if (CurrentMilestone.Planned_Date_DT != null && CurrentMilestone.Planned_Date_DT < _milestone)
                {
                    MS_E_Milestone.Planned_Date_DT = MS_E_Milestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_PlannedDate_Greater_Than_MS_B, AppResources.OK);
                    return false;
                }
                var _milestone1 = MS_F_Milestone.Planned_Date_DT;
                // MS_E's planned date cannot be cleared while MS_F has one, whatever the mandatory
                // flag.
                if (_milestone1 != null && CurrentMilestone.Planned_Date_DT == null)
                {
                    MS_E_Milestone.Planned_Date_DT = MS_E_Milestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_PlannedDate_Empty, AppResources.OK);
                    return false;
                }
                // Example: MS_E 10 May and MS_F 5 May fails and restores MS_E's baseline; an empty
                // MS_F passes because the comparison with null is false.
                if (CurrentMilestone.Planned_Date_DT != null && _milestone1 < CurrentMilestone.Planned_Date_DT)
                {
                    MS_E_Milestone.Planned_Date_DT = MS_E_Milestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_PlannedDate_Greater_Than_MS_E, AppResources.OK);
                    return false;
                }

            }
            else if (type == "MS_B")
            {
                // On a mandatory site MS_B may not be cleared while MS_E has a planned date; it
                // also may not be later than MS_E, and with MS_E empty that test is false so any
                // date passes.
                var _milestone = MS_E_Milestone.Planned_Date_DT;
                if (_milestone != null && _selectedPlannedDate == "" && _IsMandatory == 1)
                {
                    MS_B_Milestone.Planned_Date_DT = MS_B_Milestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_PlannedDate_Empty, AppResources.OK);
                    return false;
                }
                if (CurrentMilestone.Planned_Date_DT != null && CurrentMilestone.Planned_Date_DT > _milestone)
                {
                    MS_B_Milestone.Planned_Date_DT = MS_B_Milestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_B_PlannedDate_Less_Than_MS_E, AppResources.OK);
                    return false;
                }
            }
            else if (type == "MS_F")
            {
                var _milestone = MS_E_Milestone.Planned_Date_DT;
                // MS_F cannot get a planned date before MS_E has one, mandatory or not; clearing
                // MS_F passes both checks.
                if (_milestone == null && _selectedPlannedDate != "")
                {
                    MS_F_Milestone.Planned_Date_DT = MS_F_Milestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_PlannedDate_Required, AppResources.OK);
                    return false;
                }

                if (CurrentMilestone.Planned_Date_DT != null && CurrentMilestone.Planned_Date_DT < _milestone)
                {
                    MS_F_Milestone.Planned_Date_DT = MS_F_Milestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MSF_PlannedDate_Greater_Than_MS_E, AppResources.OK);
                    return false;
                }
            }
            else if (type == "MS_G")
            {
                var _milestone = MS_F_Milestone.Planned_Date_DT;
                // MS_G is ordered after MS_F only when both of its flags are 1, otherwise after
                // MS_E; in both branches it can be cleared and can be set only once its partner
                // has a planned date.
                if (CurrentMilestone.IsMandatoryMSb == 1 && CurrentMilestone.projectIsMandatory == 1)
                {
                    if (_milestone == null && _selectedPlannedDate != "")
                    {
                        MS_G_Milestone.Planned_Date_DT = MS_G_Milestone._Old_Planned_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_PlannedDate_Required, AppResources.OK);
                        return false;
                    }
                    if (CurrentMilestone.Planned_Date_DT != null && CurrentMilestone.Planned_Date_DT < _milestone)
                    {
                        MS_G_Milestone.Planned_Date_DT = MS_G_Milestone._Old_Planned_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MSG_PlannedDate_Greater_Than_MS_F, AppResources.OK);
                        return false;
                    }
                }
                else
                {
                    var _milestone1 = MS_E_Milestone.Planned_Date_DT;
                    if (_milestone1 == null && _selectedPlannedDate != "")
                    {
                        MS_G_Milestone.Planned_Date_DT = MS_G_Milestone._Old_Planned_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_PlannedDate_Required, AppResources.OK);
                        return false;
                    }

                    if (CurrentMilestone.Planned_Date_DT != null && CurrentMilestone.Planned_Date_DT < _milestone1)
                    {
                        MS_G_Milestone.Planned_Date_DT = MS_G_Milestone._Old_Planned_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MSG_PlannedDate_Greater_Than_MS_E, AppResources.OK);
                        return false;
                    }
                }
            }
            // A milestone already rescheduled, or with an Initial_Planned_date other than "",
            // needs a reason: the page opens and false is returned without saving. A null
            // Initial_Planned_date also differs from "" and takes this branch. The populateInfo
            // handlers for ChangePlannedDate later accept or revert the date.
            if (_IsRescheduled || _Initial_Planned_date != "")
            {
                await Navigation.PushAsync(new AddReasonCodePage(
                    AppResources.ReasonType_ChangePlannedDate,
                    "ChangePlannedDate",
                    CurrentMilestone.SR_Project_Site_Task_Milestone_ID.ToString(),
                    _selectedPlannedDate,
                    type,
                    type));

                return false;
            }
            else
            {
                // Otherwise the date is saved now and the save's result is returned.
                if (await BeginChangePlannedDate(CurrentMilestone, _selectedPlannedDate))
                {
                    return true;
                }

            }
            // Reached when the save fails; BeginChangePlannedDate has already rolled back and
            // shown the message.
            return false;
        }

        /// <summary>
        /// Begins the change planned date.
        /// </summary>
        /// <returns>The change planned date.</returns>
        /// <param name="CurrentMilestone">Current milestone.</param>
        /// <param name="selectedPlannedDate">Selected planned date.</param>
        private async System.Threading.Tasks.Task<bool> BeginChangePlannedDate(ProjectSiteMilesoneModel CurrentMilestone, string selectedPlannedDate)
        {
            try
            {
                // The selectedPlannedDate argument is replaced by a string rebuilt from the
                // milestone's current Planned_Date_DT, so the value sent is whatever the milestone
                // holds at this point.
                selectedPlannedDate = CurrentMilestone.Planned_Date_DT == null ? "" : CurrentMilestone.Planned_Date_DT.Value.ToString(BelvaRo.Configuration.AppConfiguration.ServerDateFormat, System.Globalization.CultureInfo.InvariantCulture);
                IsBusy = true;
                // Success is signalled by the exact string "Success"; any other string is treated
                // as an error text and shown to the user as is.
                var _updatePlannedDateValue = await ProjectSiteServiceManager.UpdateProjectSiteMilestonePlanned(CurrentMilestone.SR_Project_Site_Task_Milestone_ID, selectedPlannedDate);
                if (_updatePlannedDateValue != "Success")
                {
                    IsBusy = false;
                    CurrentMilestone.Planned_Date_DT = CurrentMilestone._Old_Planned_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, _updatePlannedDateValue, AppResources.OK);
                    return false;
                }
                else
                {
                    IsBusy = false;
                    // The success text is shown as well before the control flags are updated.
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, _updatePlannedDateValue, AppResources.OK);
                    if (CurrentMilestone.MilestoneType == "MS_B")
                    {
                        // A cleared date hides that milestone's clear button at once;
                        // EnableControls below sets the same flags again from the new values.
                        if (CurrentMilestone.Planned_Date_DT == null)
                            MS_B_Visible_Clear_Planned_Date = false;
                    }
                    else if (CurrentMilestone.MilestoneType == "MS_E")
                    {
                        if (CurrentMilestone.Planned_Date_DT == null)
                            MS_E_Visible_Clear_Planned_Date = false;
                    }
                    else if (CurrentMilestone.MilestoneType == "MS_F")
                    {
                        if (CurrentMilestone.Planned_Date_DT == null)
                            MS_F_Visible_Clear_Planned_Date = false;
                    }
                    else if (CurrentMilestone.MilestoneType == "MS_G")
                    {
                        if (CurrentMilestone.Planned_Date_DT == null)
                            MS_G_Visible_Clear_Planned_Date = false;
                    }
                    // The saved value becomes the baseline before EnableControls, so later
                    // rollbacks return to it.
                    CurrentMilestone._Old_Planned_Date_DT = CurrentMilestone.Planned_Date_DT;

                    EnableControls();
                    IsBusy = false;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A thrown call is handled like a refused one: planned date back to baseline,
                // exception message shown, false returned.
                IsBusy = false;
                CurrentMilestone.Planned_Date_DT = CurrentMilestone._Old_Planned_Date_DT;
                await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, ex.Message, AppResources.OK);
                return false;
            }
        }

        /// <summary>
        /// Validations the on actual date changed.
        /// </summary>
        /// <returns><c>true</c>, if change actual date was validationed, <c>false</c> otherwise.</returns>
        /// <param name="CurrentMilestone">Current milestone.</param>
        /// <param name="type">Type.</param>
        private async void ValidateChangeActualDate(ProjectSiteMilesoneModel CurrentMilestone, string type)
        {
            // Same inputs as the planned-date validator, with the actual date formatted into
            // selectedActualDate.
            int _IsMandatory = Current_ProjectSiteStatic.Is_Mandatory_Milestone;
            string selectedActualDate = CurrentMilestone.Actual_Date_DT == null ? "" : CurrentMilestone.Actual_Date_DT.Value.ToString(BelvaRo.Configuration.AppConfiguration.ServerDateFormat, System.Globalization.CultureInfo.InvariantCulture);
            bool _IsRescheduled = CurrentMilestone.Is_Rescheduled;
            string _Initial_Planned_date = CurrentMilestone.Initial_Planned_date;

            // MS E
            if (type == "MS_E")
            {
                // On a mandatory site MS_E's actual date needs MS_B's planned and actual dates;
                // both checks run even when the MS_E date is being cleared.
                var _MilestoneMSB = MS_B_Milestone.Planned_Date_DT;
                if (_MilestoneMSB == null && _IsMandatory == 1)
                {
                    MS_E_Milestone.Actual_Date_DT = MS_E_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_B_PlannedDate_Required, AppResources.OK);
                    return;
                }
                var _MilestoneMSBDate = MS_B_Milestone.Actual_Date_DT;
                if (_MilestoneMSBDate == null && _IsMandatory == 1)
                {
                    MS_E_Milestone.Actual_Date_DT = MS_E_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_B_ActualDate_Required, AppResources.OK);
                    return;
                }
                // Example: MS_B actual 3 June and MS_E actual 1 June fails and restores MS_E's
                // baseline.
                if (CurrentMilestone.Actual_Date_DT != null && CurrentMilestone.Actual_Date_DT < _MilestoneMSBDate)
                {
                    MS_E_Milestone.Actual_Date_DT = MS_E_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_ActualDate_Greater_Than_MS_B, AppResources.OK);
                    return;
                }

                var _Act_MilestoneMSF = MS_F_Milestone.Actual_Date_DT;
                // MS_E's actual date cannot be cleared while MS_F has one.
                if (_Act_MilestoneMSF != null && CurrentMilestone.Actual_Date_DT == null)
                {
                    MS_E_Milestone.Actual_Date_DT = MS_E_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_ActualDate_Empty, AppResources.OK);
                    return;
                }
                // The lifted < is false if either date is null, so this fails only when both exist
                // and MS_F is earlier.
                if (_Act_MilestoneMSF < CurrentMilestone.Actual_Date_DT)
                {
                    MS_E_Milestone.Actual_Date_DT = MS_E_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_ActualDate_Greater_Than_MS_E, AppResources.OK);
                    return;
                }
            }
            else if (type == "MS_B")
            {
                // On a mandatory site MS_B may not be cleared while MS_E has an actual date, and
                // it may not be later than MS_E's actual date.
                var _MilestoneMSE = MS_E_Milestone.Actual_Date_DT;
                if (_MilestoneMSE != null && selectedActualDate == "" && _IsMandatory == 1)
                {
                    MS_B_Milestone.Actual_Date_DT = MS_B_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_ActualDate_Empty, AppResources.OK);
                    return;
                }
                if (CurrentMilestone.Actual_Date_DT != null && CurrentMilestone.Actual_Date_DT > _MilestoneMSE)
                {
                    MS_B_Milestone.Actual_Date_DT = MS_B_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_B_ActualDate_Less_Than_MS_E, AppResources.OK);
                    return;
                }
            }
            else if (type == "MS_F")
            {
                // MS_F's actual date depends on MS_E's planned and actual dates with no mandatory
                // test, and these two checks also block clearing MS_F while either is empty.
                var _Planned_MilestoneMSE = MS_E_Milestone.Planned_Date_DT;
                if (_Planned_MilestoneMSE == null)
                {
                    MS_F_Milestone.Actual_Date_DT = MS_F_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_PlannedDate_Required, AppResources.OK);
                    return;
                }
                var _Act_MilestoneMSEDate = MS_E_Milestone.Actual_Date_DT;
                if (_Act_MilestoneMSEDate == null)
                {
                    MS_F_Milestone.Actual_Date_DT = MS_F_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_ActualDate_Required, AppResources.OK);
                    return;
                }
                if (CurrentMilestone.Actual_Date_DT != null && CurrentMilestone.Actual_Date_DT < _Act_MilestoneMSEDate)
                {
                    MS_F_Milestone.Actual_Date_DT = MS_F_Milestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_ActualDate_Greater_Than_MS_E, AppResources.OK);
                    return;
                }
            }
            else if (type == "MS_G")
            {
                // Mirrors the MS_G planned-date rule, using actual dates.
                var _Act_MilestoneMSF = MS_F_Milestone.Actual_Date_DT;
                if (CurrentMilestone.IsMandatoryMSb == 1 && CurrentMilestone.projectIsMandatory == 1)
                {
                    if (_Act_MilestoneMSF == null && selectedActualDate != "")
                    {
                        MS_G_Milestone.Actual_Date_DT = MS_G_Milestone._Old_Actual_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_ActualDate_Required, AppResources.OK);
                        return;
                    }
                    if (CurrentMilestone.Actual_Date_DT != null && CurrentMilestone.Actual_Date_DT < _Act_MilestoneMSF)
                    {
                        MS_G_Milestone.Actual_Date_DT = MS_G_Milestone._Old_Actual_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MSG_ActualDate_Greater_Than_MS_F, AppResources.OK);
                        return;
                    }
                }
                else
                {
                    var _MilestoneMSE = MS_E_Milestone.Actual_Date_DT;
                    if (_MilestoneMSE == null && selectedActualDate != "")
                    {
                        MS_G_Milestone.Actual_Date_DT = MS_G_Milestone._Old_Actual_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_ActualDate_Required, AppResources.OK);
                        return;
                    }
                    if (CurrentMilestone.Actual_Date_DT != null && CurrentMilestone.Actual_Date_DT < _MilestoneMSE)
                    {
                        MS_G_Milestone.Actual_Date_DT = MS_G_Milestone._Old_Actual_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MSG_ActualDate_Greater_Than_MS_E, AppResources.OK);
                        return;
                    }
                }
            }
            // An actual date on a milestone with no planned date: for MS_B and MS_F the actual
            // date also becomes the planned date; MS_E and MS_G go on to the delay test, which is
            // false against a null planned date, so they are saved directly.
            if (CurrentMilestone.Planned_Date_DT == null)
            {
                // IS B Or F
                if (type == "MS_F" || type == "MS_B")
                {
                    // The reschedule test matches the planned-date validator; the reason page gets
                    // ChangeMSActualPlannedDate and the actual date, and its cancel handler resets
                    // both dates.
                    if (_IsRescheduled || _Initial_Planned_date != "")
                    {
                        await Navigation.PushAsync(new AddReasonCodePage(
                            AppResources.ReasonType_ChangePlannedDate,
                            "ChangeMSActualPlannedDate",
                            CurrentMilestone.SR_Project_Site_Task_Milestone_ID.ToString(),
                            selectedActualDate,
                            type,
                            type));

                        return;
                    }
                    else
                    {
                        // The planned date is copied from the actual date, then checked and saved
                        // through ValidateChangePlannedDate. Since the reschedule test above was
                        // false, that call cannot open a reason page, so false means a failed
                        // check or save.
                        CurrentMilestone.Planned_Date_DT = CurrentMilestone.Actual_Date_DT;
                        if (!await ValidateChangePlannedDate(CurrentMilestone, type))
                        {
                            // On failure both the actual and planned dates are set to the
                            // actual-date baseline and nothing further runs.
                            CurrentMilestone.Actual_Date_DT = CurrentMilestone.Planned_Date_DT = CurrentMilestone._Old_Actual_Date_DT;
                            return;
                        }
                    }

                }
            }
            // Case for delay MS
            if (CurrentMilestone.Actual_Date_DT != null && CurrentMilestone.Actual_Date_DT > CurrentMilestone.Planned_Date_DT)
            {
                // An actual date later than the planned date is a delay and needs a reason:
                // planned 1 March and actual 5 March opens the page with DelayActualDate, while 28
                // February, equal dates or a null planned date go to the direct save.
                await Navigation.PushAsync(new AddReasonCodePage(
                   AppResources.ReasonType_DelayActualDate,
                   "DelayActualDate",
                   CurrentMilestone.SR_Project_Site_Task_Milestone_ID.ToString(),
                   selectedActualDate,
                   type,
                   type));
            }
            else
            {
                // The awaited int is not used here; BeginChangeActualDate has already rolled back
                // and alerted on failure.
                await BeginChangeActualDate(CurrentMilestone, selectedActualDate, type);
            }
        }
        /// <summary>
        /// Begins the change actual date.
        /// </summary>
        /// <returns>The change actual date.</returns>
        private async System.Threading.Tasks.Task<int> BeginChangeActualDate(ProjectSiteMilesoneModel CurrentMilestone, string selectedActualDate, string type)
        {
            try
            {
                // Rebuilds the date string from the current Actual_Date_DT, overriding the
                // argument.
                selectedActualDate = CurrentMilestone.Actual_Date_DT == null ? "" : CurrentMilestone.Actual_Date_DT.Value.ToString(BelvaRo.Configuration.AppConfiguration.ServerDateFormat, System.Globalization.CultureInfo.InvariantCulture);
                IsBusy = true;
                var _updateActualDateValue = await ProjectSiteServiceManager.UpdateProjectSiteMilestoneActual(CurrentMilestone.SR_Project_Site_Task_Milestone_ID, selectedActualDate);
                if (_updateActualDateValue != "Success")
                {
                    IsBusy = false;
                    // Failure resets the planned date too, because the caller may have copied the
                    // actual date into it. When that copy was already saved,
                    // BeginChangePlannedDate had moved the planned baseline, so the saved planned
                    // date stays.
                    CurrentMilestone.Planned_Date_DT = CurrentMilestone._Old_Planned_Date_DT;
                    CurrentMilestone.Actual_Date_DT = CurrentMilestone._Old_Actual_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, _updateActualDateValue, AppResources.OK);
                    return 0;
                }
                else
                {
                    if (type == "MS_B")
                    {
                        // The planned picker stays open unless both dates are set, the same rule
                        // EnableControls applies a few lines below.
                        MSB_Enable_Planned_Date = (CurrentMilestone.Actual_Date_DT == null || CurrentMilestone.Planned_Date_DT == null ? true : false);
                    }
                    else if (type == "MS_E")
                    {
                        MSE_Enable_Planned_Date = (CurrentMilestone.Actual_Date_DT == null || CurrentMilestone.Planned_Date_DT == null ? true : false);
                    }
                    else if (type == "MS_F")
                    {
                        MSF_Enable_Planned_Date = (CurrentMilestone.Actual_Date_DT == null || CurrentMilestone.Planned_Date_DT == null ? true : false);
                    }
                    else if (type == "MS_G")
                    {
                        MSG_Enable_Planned_Date = (CurrentMilestone.Actual_Date_DT == null || CurrentMilestone.Planned_Date_DT == null ? true : false);
                    }
                    // Only the actual baseline moves here; the planned baseline is moved by the
                    // planned-date save or by the reason-page handler.
                    CurrentMilestone._Old_Actual_Date_DT = CurrentMilestone.Actual_Date_DT;
                    EnableControls();
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, _updateActualDateValue, AppResources.OK);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                CurrentMilestone.Planned_Date_DT = CurrentMilestone._Old_Planned_Date_DT;
                CurrentMilestone.Actual_Date_DT = CurrentMilestone._Old_Actual_Date_DT;
                await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, ex.Message, AppResources.OK);
                return 0;
            }
        }

        /// <summary>
        /// Validations the on forecast date changed.
        /// </summary>
        /// <returns><c>true</c>, if change forecast date was validationed, <c>false</c> otherwise.</returns>
        /// <param name="CurrentMilestone">Current milestone.</param>
        /// <param name="type">Type.</param>
        private async void ValidateChangeForecastDate(ProjectSiteMilesoneModel CurrentMilestone, string type)
        {
            // Keeps the Forecast_Date string: the MS_E check parses it with
            // DeviceInfo.ConvertToShortDateTime and the MS_G checks test it against "".
            // BeginChangeForecastDate rebuilds the string it sends from Forecast_Date_DT.
            var selectedForecastDate = CurrentMilestone.Forecast_Date;

            if (type == "MS_E")
            {
                // Forecast checks use no mandatory flag for MS_E and never open a reason page.
                // MS_E may not precede MS_B, and a null MS_B forecast makes the comparison false,
                // so the check passes.
                if (CurrentMilestone.Forecast_Date_DT != null && CurrentMilestone.Forecast_Date_DT < MS_B_Milestone.Forecast_Date_DT)
                {
                    MS_E_Milestone.Forecast_Date_DT = MS_E_Milestone._Old_Forecast_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_ForecastDate_Greater_Than_MS_B, AppResources.OK);
                    return;
                }

                // Compares MS_F with the MS_E forecast parsed from the string rather than with
                // Forecast_Date_DT.
                if (MS_F_Milestone.Forecast_Date_DT != null && MS_F_Milestone.Forecast_Date_DT < DeviceInfo.ConvertToShortDateTime(selectedForecastDate))
                {
                    MS_E_Milestone.Forecast_Date_DT = MS_E_Milestone._Old_Forecast_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_ForecastDate_Greater_Than_MS_E, AppResources.OK);
                    return;
                }
            }
            else
            {
                if (type == "MS_B")
                {
                    // For MS_B both milestones' properties are read, and the check fails when
                    // MS_E's forecast is earlier than MS_B's.
                    if (MS_E_Milestone.Forecast_Date_DT != null && MS_E_Milestone.Forecast_Date_DT < MS_B_Milestone.Forecast_Date_DT)
                    {
                        MS_B_Milestone.Forecast_Date_DT = MS_B_Milestone._Old_Forecast_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_ForecastDate_Greater_Than_MS_B, AppResources.OK);
                        return;
                    }
                }
                if (type == "MS_F")
                {
                    // The lifted comparison is false when either forecast is null, so an empty
                    // MS_E or a cleared MS_F passes.
                    if (MS_F_Milestone.Forecast_Date_DT < MS_E_Milestone.Forecast_Date_DT)
                    {
                        MS_F_Milestone.Forecast_Date_DT = MS_F_Milestone._Old_Forecast_Date_DT;
                        await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_ForecastDate_Greater_Than_MS_E, AppResources.OK);
                        return;
                    }
                }
                if (type == "MS_G")
                {
                    var _MilestoneMSF = MS_F_Milestone.Forecast_Date_DT;
                    // Same partner choice as the MS_G planned-date rule: MS_F when both flags are
                    // 1, otherwise MS_E.
                    if (CurrentMilestone.IsMandatoryMSb == 1 && CurrentMilestone.projectIsMandatory == 1)
                    {
                        if (_MilestoneMSF == null && selectedForecastDate != "")
                        {
                            MS_G_Milestone.Forecast_Date_DT = MS_G_Milestone._Old_Forecast_Date_DT;
                            await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_F_ForecastDate_Required, AppResources.OK);
                            return;
                        }
                        if (CurrentMilestone.Forecast_Date_DT != null && CurrentMilestone.Forecast_Date_DT < _MilestoneMSF)
                        {
                            MS_G_Milestone.Forecast_Date_DT = MS_G_Milestone._Old_Forecast_Date_DT;
                            await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MSG_ForecastDate_Greater_Than_MS_F, AppResources.OK);
                            return;
                        }
                    }
                    else
                    {
                        var _MilestoneMSE = MS_E_Milestone.Forecast_Date_DT;
                        if (_MilestoneMSE == null && selectedForecastDate != "")
                        {
                            MS_G_Milestone.Forecast_Date_DT = MS_G_Milestone._Old_Forecast_Date_DT;
                            await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MS_E_ForecastDate_Required, AppResources.OK);
                            return;
                        }
                        if (CurrentMilestone.Forecast_Date_DT != null && CurrentMilestone.Forecast_Date_DT < _MilestoneMSE)
                        {
                            MS_G_Milestone.Forecast_Date_DT = MS_G_Milestone._Old_Forecast_Date_DT;
                            await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, AppResources.MSG_ForecastDate_Greater_Than_MS_E, AppResources.OK);
                            return;
                        }
                    }

                }
            }
            // Reached only when no check failed; each failure path above returned after restoring
            // the baseline.
            await BeginChangeForecastDate(CurrentMilestone, selectedForecastDate);

        }
        /// <summary>
        /// Begins the change forecast date.
        /// </summary>
        /// <returns>The change forecast date.</returns>
        private async System.Threading.Tasks.Task<int> BeginChangeForecastDate(ProjectSiteMilesoneModel CurrentMilestone, string selectedForecastDate)
        {
            try
            {
                selectedForecastDate = CurrentMilestone.Forecast_Date_DT == null ? "" : CurrentMilestone.Forecast_Date_DT.Value.ToString(BelvaRo.Configuration.AppConfiguration.ServerDateFormat, System.Globalization.CultureInfo.InvariantCulture);
                IsBusy = true;
                // Sends the milestone's Is_External flag together with the ID and the date string.
                var _updateForecastDateValue = await ProjectSiteServiceManager.UpdateProjectSiteMilestoneForecast(CurrentMilestone.SR_Project_Site_Task_Milestone_ID, selectedForecastDate, CurrentMilestone.Is_External);
                if (_updateForecastDateValue != "Success")
                {
                    IsBusy = false;
                    CurrentMilestone.Forecast_Date_DT = CurrentMilestone._Old_Forecast_Date_DT;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, _updateForecastDateValue, AppResources.OK);
                    return 0;
                }
                else
                {
                    if (CurrentMilestone.MilestoneType == "MS_B")
                    {
                        // A successful save of a non-null forecast locks that milestone's forecast
                        // picker; a cleared forecast unlocks it.
                        MSB_Enable_Forecast_Date = (CurrentMilestone.Forecast_Date_DT == null ? true : false);
                    }
                    else if (CurrentMilestone.MilestoneType == "MS_E")
                    {
                        MSE_Enable_Forecast_Date = (CurrentMilestone.Forecast_Date_DT == null ? true : false);
                    }
                    else if (CurrentMilestone.MilestoneType == "MS_F")
                    {
                        MSF_Enable_Forecast_Date = (CurrentMilestone.Forecast_Date_DT == null ? true : false);
                    }
                    else if (CurrentMilestone.MilestoneType == "MS_G")
                    {
                        MSG_Enable_Forecast_Date = (CurrentMilestone.Forecast_Date_DT == null ? true : false);
                    }
                    // EnableControls is not called after a forecast save; only this milestone's
                    // forecast flag and baseline change.
                    CurrentMilestone._Old_Forecast_Date_DT = CurrentMilestone.Forecast_Date_DT;
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, _updateForecastDateValue, AppResources.OK);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                CurrentMilestone.Forecast_Date_DT = CurrentMilestone._Old_Forecast_Date_DT;
                await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, ex.Message, AppResources.OK);
                return 0;
            }
        }

        /// <summary>
        /// Validations the on milestone status changed.
        /// </summary>
        /// <returns><c>true</c>, if change milestone status was validationed, <c>false</c> otherwise.</returns>
        /// <param name="CurrentMilestone">Current milestone.</param>
        /// <param name="type">Type.</param>
        private async void ValidateChangeMilestoneStatus(ProjectSiteMilesoneModel CurrentMilestone, string type)
        {
            // Starts as this milestone's task-milestone ID and may gain a second ID after a comma.
            var _MilestoneID = CurrentMilestone.SR_Project_Site_Task_Milestone_ID.ToString();
            var selectedValue = CurrentMilestone.Milestone_Status.ID;
            // Putting a milestone on hold always needs a reason code. Any other status is saved
            // directly.
            if (selectedValue == (int)PickerDictionary.Milestone_Status.OnHold)
            {
                var _MilestoneStatusE = MS_E_Milestone.SR_Milestone_Status_ID;
                var _MilestoneStatusF = MS_F_Milestone.SR_Milestone_Status_ID;
                var _MileStoneType = "";
                // An MS_B hold also covers MS_E when MS_E is not on hold, else MS_F when MS_F is
                // not. Example: MS_B ID 11 and MS_E ID 12 give IDs "11,12" and keys "MS_B,MS_E".
                // If both are already on hold, or the milestone is not MS_B, only its own key is
                // sent.
                if (type == "MS_B" && _MilestoneStatusE != (int)PickerDictionary.Milestone_Status.OnHold)
                {
                    _MileStoneType = "MS_B,MS_E";
                    var _iD = MS_E_Milestone.SR_Project_Site_Task_Milestone_ID;
                    _MilestoneID = _MilestoneID + "," + _iD;
                }
                else if (type == "MS_B" && _MilestoneStatusF != (int)PickerDictionary.Milestone_Status.OnHold)
                {
                    // The type list names the two milestones whose IDs are in _MilestoneID.
                    // InitProjectSiteMilestone walks this list when the reason is accepted.
                    _MileStoneType = "MS_B,MS_F";
                    var _iD = MS_F_Milestone.SR_Project_Site_Task_Milestone_ID;
                    _MilestoneID = _MilestoneID + "," + _iD;
                }
                else
                    _MileStoneType = type;
                // Nothing is saved here; the hold goes through the reason page, and the
                // populateInfo handlers take the ChangeStatus outcome.
                await Navigation.PushAsync(new AddReasonCodePage(
                AppResources.ReasonType_ChangeStatus,
                "ChangeStatus",
                _MilestoneID,
                selectedValue.ToString(),
                type,
                _MileStoneType));
            }
            else
            {
                // Any status other than OnHold is saved straight away, with the milestone key
                // passed to the service.
                await BeginChangeMilestoneStatus(CurrentMilestone, selectedValue.ToString(), type);
            }
        }


        /// <summary>
        /// Begins the change milestone status.
        /// </summary>
        /// <returns>The change milestone status.</returns>
        /// <param name="statusValue">Status value.</param>
        private async System.Threading.Tasks.Task<int> BeginChangeMilestoneStatus(ProjectSiteMilesoneModel CurrentMilestone, string statusValue, string milestonetype)
        {
            try
            {
                IsBusy = true;
                // The milestone key is sent to the service alongside the status ID string.
                var _updateMilestoneStatusValue = await ProjectSiteServiceManager.UpdateProjectSiteMilestoneStatus(CurrentMilestone.SR_Project_Site_Task_Milestone_ID, statusValue, milestonetype);
                if (_updateMilestoneStatusValue != "Success")
                {
                    IsBusy = false;
                    // Reverting to the baseline item leaves the status command with nothing to
                    // validate if it fires again.
                    CurrentMilestone.Milestone_Status = CurrentMilestone._Old_Milestone_Status;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, _updateMilestoneStatusValue, AppResources.OK);
                    return 0;
                }
                else
                {
                    IsBusy = false;
                    // The saved status becomes the baseline for later rollbacks.
                    CurrentMilestone._Old_Milestone_Status = CurrentMilestone.Milestone_Status;
                    await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, _updateMilestoneStatusValue, AppResources.OK);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                CurrentMilestone.Milestone_Status = CurrentMilestone._Old_Milestone_Status;
                await Application.Current.MainPage.DisplayAlert(BelvaRo.Resx.AppResources.ATLASMessage, ex.Message, AppResources.OK);
                return 0;
            }
        }
        #endregion -- Validations for Changing Milestone Properties --

        /// <summary>
        /// Fills the milestone status.
        /// </summary>
        /// <returns>The milestone status.</returns>
        private List<PickerDictionary> FillMilestoneStatus()
        {
            // IDs must match SR_Milestone_Status_ID from the server. Status checks throughout this
            // class test for OnHold.
            return new List<PickerDictionary>() { new PickerDictionary(){ID = (int)PickerDictionary.Milestone_Status.Active, Name = AppResources.Active},
                 new PickerDictionary(){ID = (int)PickerDictionary.Milestone_Status.OnHold, Name = AppResources.OnHold} };
        }

        /// <summary>
        /// Returns false for every back press; this class takes no action of its own on it.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            return false;
        }
        #endregion
    }
}
