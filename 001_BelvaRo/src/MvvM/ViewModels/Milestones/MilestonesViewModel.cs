/*
 * Shows the milestones of one work order, filters them by text, and offers actions on them.
 * fetchData reads the list only when the device is connected and stores it twice: once in
 * Milestones, which is shown, and once in _TempMilestones, which every text filter searches. It
 * then sets the empty, filter-bar and send-button flags and calls BindMilestonesList, which
 * rebuilds Milestones from _FilterTextMilestone. Changing FilterTextMilestone runs the same
 * rebuild through FilterViewCommand. The static commands build a new instance with the
 * parameterless constructor, so they use no state of the shown list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Milestones;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Views.Milestones;

namespace BelvaRo.MvvM.ViewModels.Milestones
{
    public class MilestonesViewModel : BaseViewModel, ITapLockMixin
    {
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        /// <summary>
        /// Backing store for the displayed list; BindMilestonesList replaces it with either a
        /// filtered subset or the full list.
        /// </summary>
        private ObservableCollection<MilestoneModel> _milestones { get; set; }
        public ObservableCollection<MilestoneModel> Milestones
        {
            get { return _milestones; }
            set
            {
                _milestones = value;  RaisePropertyChanged(() => Milestones);
            }
        }
        /// <summary>
        /// Unfiltered result of the last connected read, so widening or clearing the filter text
        /// can bring back items that an earlier filter hid.
        /// </summary>
        private ObservableCollection<MilestoneModel> _TempMilestones { get; set; }
        public int CurrentPWO_Id { get; set; }
        public String WO_Category { get; set; }
        public int Company_Id { get; set; }

        private bool _EmptyValues { get; set; }

        private bool _Send_Milestones_To_Subco_Visible;

        public bool Send_Milestones_To_Subco_Visible
        {
            set { _Send_Milestones_To_Subco_Visible = value;  RaisePropertyChanged(() => Send_Milestones_To_Subco_Visible); }
            get { return _Send_Milestones_To_Subco_Visible; }
        }
        public Command ItemClick
        {
            get
            {
                return new Command(async item =>
                {

                    if (this.AcquireTapLock())
                    {
                        if (item == null)
                        {
                            this.ReleaseTapLock();
                            return;
                        }

                        var detailModel = item as MilestoneModel ;
                        item = null;
                        // The detail page receives the list as currently displayed, which is the
                        // filtered subset while a filter is applied.
                        await Navigation.PushAsync(new ViewMilestonePage(detailModel , Milestones.ToList(), Project_Services_Count));

                        this.ReleaseTapLock();
                    }
                });
            }
        }
        /// <summary>
        /// Static, so it can be bound without this list's instance; each tap creates a new
        /// view-model only to use its tap lock and OpenReasonsPage.
        /// </summary>
        public static Command HoldReasonsCommand
        {
            get
            {
                return new Command((item) =>
                {
                    var viewModel = new MilestonesViewModel();
                    if (viewModel.AcquireTapLock())
                    {
                        if (item == null)
                            return;

                        var milestoneModel = item as MilestoneModel;
                        item = null;

                        viewModel.OpenReasonsPage(milestoneModel);
                        viewModel.ReleaseTapLock();
                    }
                });
            }
        }
        private async void OpenReasonsPage(MilestoneModel woMilestoneObject)
        {
            // The hold page gets the milestone name and the work-order milestone id converted to a
            // string.
            await StaticNavigation.PushAsync(new MilestoneHoldPage(woMilestoneObject.Milestone_Name, woMilestoneObject.SR_WO_Milestone_ID.ToString()));

            this.ReleaseTapLock();

        }


        public int Project_Services_Count { get; set; }

        public Command SendMilestonesToSubco
        {
            get
            {
                return new Command(() => {
                    SendMilestonesToSubcoAction();
                }
                );
            }
        }

        public bool IsSearching { get; set; }

        public bool EmptyValues
        {
            get { return _EmptyValues;  }
            set { _EmptyValues = value; RaisePropertyChanged(() => EmptyValues); }
        }

        private bool _DisplaySearchBar;

        public bool DisplaySearchBar
        {
            get { return _DisplaySearchBar; }
            set { _DisplaySearchBar = value; RaisePropertyChanged(() => DisplaySearchBar); }
        }

        private bool _DisplayFilterBar;

        public bool DisplayFilterBar
        {
            get { return _DisplayFilterBar; }
            set { _DisplayFilterBar = value; RaisePropertyChanged(() => DisplayFilterBar); }
        }

        /// <summary>
        /// Starts as an empty string, and the setter turns null into an empty string, so the field
        /// is never null.
        /// </summary>
        private string _FilterTextMilestone = string.Empty;
        public string FilterTextMilestone
        {
            get { return _FilterTextMilestone; }
            set
            {
                // Runs the filter only when the text really changes, and starts it at once on
                // every such change.
                if (_FilterTextMilestone != value)
                {
                    _FilterTextMilestone = value ?? string.Empty;
                    RaisePropertyChanged(() => FilterTextMilestone);

                    if (FilterViewCommand.CanExecute(null))
                        FilterViewCommand.Execute(null);
                }
            }
        }

        private bool _IsRefreshing { get; set; }

        public bool IsRefreshing
        {
            get { return _IsRefreshing; }
            set { _IsRefreshing = value; RaisePropertyChanged(() => IsRefreshing); }
        }

        private Command _FilterViewCommand;

        public ICommand FilterViewCommand
        {
            get
            {
                // Created on first access and then reused, so CanExecute and Execute are called on
                // the same command.
                _FilterViewCommand = _FilterViewCommand ?? new Command(DoSearchCommand, CanExecuteSearchCommand);
                return _FilterViewCommand;
            }
        }

        /// <summary>
        /// Setting IsSearching first lets BindMilestonesList filter even when EmptyValues is true
        /// from an earlier search with no match.
        /// </summary>
        private async void DoSearchCommand()
        {
            IsSearching = true;
            await BindMilestonesList();
        }

        private bool CanExecuteSearchCommand()
        {
            return true;
        }

        public Command RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsRefreshing = true;
                    fetchData();
                    IsRefreshing = false;
                });
            }
        }

        public static Command ClearActualDateCommand
        {
            get {
                return new Command( item =>
                {
                    var vm = new MilestonesViewModel();
                    vm.ClearActualDate(item);
                }
                    );
            }
        }
        /// <summary>
        /// Any item that is not a MilestoneModel makes the as cast yield null, and setting
        /// Actual_Date on it then throws NullReferenceException.
        /// </summary>
        private void ClearActualDate(object item)
        {
            (item as MilestoneModel).Actual_Date = null;
        }
        /// <summary>
        /// Used by the static commands; it leaves the ids at zero, subscribes to nothing and loads
        /// nothing.
        /// </summary>
        public MilestonesViewModel()
        {
        }
        public MilestonesViewModel(WorkOrderModel model)
        {
            // int.Parse throws FormatException if PWO_ID is not a whole number.
            CurrentPWO_Id = int.Parse(model.PWO_ID); ;
            Company_Id = model.Company_ID;
            Project_Services_Count = model.Project_Services_Count;
            WO_Category = model.WO_Category;

            // A saved milestone change sends "RefreshMilestones" with true; the list is read again.
            MessagingCenter.Subscribe<string, bool>(this, "RefreshMilestones", (sender, refresh) =>
            {
                if (refresh) fetchData();
            });

            fetchData();
        }
        private async void fetchData()
        {
            try
            {
                IsBusy = true;

                List<MilestoneModel> milestonesList = new List<MilestoneModel>();

                // When offline, milestonesList stays empty, so the flags below report no data
                // while Milestones and _TempMilestones keep their previous contents.
                if (CrossConnectivity.Current.IsConnected)
                {
                    milestonesList = await MilestonesServiceManager.ReadWorkOrderMilestones(CurrentPWO_Id);
                    Milestones = milestonesList.ToObservableCollection();
                    _TempMilestones = milestonesList.ToObservableCollection();
                }

                if (milestonesList.Count == 0)
                {
                    EmptyValues = true;
                    DisplayFilterBar = false;
                }
                else {
                    DisplayFilterBar = true;
                    foreach (MilestoneModel milestonemodel in milestonesList) {
                        // WO_Ref_Visible is true only when WO_Category equals "Parent" exactly,
                        // including its case.
                        milestonemodel.WO_Ref_Visible = WO_Category == "Parent" ? true : false;
                    }
                    EmptyValues = false;

                    // Any milestone with Is_Closed_WO == 1 hides the send action; otherwise it
                    // shows only when Project_Services_Count > 0, so a count of 2 shows it and 0
                    // hides it.
                    if (milestonesList.Where(ms => ms.Is_Closed_WO == 1).FirstOrDefault() != null)
                        Send_Milestones_To_Subco_Visible = false;
                    else {
                        Send_Milestones_To_Subco_Visible = Project_Services_Count > 0 ? true : false;
                    }

                    // Applies the current filter text to the new data, so a refresh keeps the
                    // user's filter.
                    await BindMilestonesList();

                }
                IsBusy = false;
            }
            catch (Exception )
            {

                // Exceptions from the read or the binding are swallowed; the lists and flags keep
                // whatever values were set before the failure.
                IsBusy = false;
            }


        }

       
        /// <summary>
        /// Example: with task names Survey, Install and Install and the filter "inst", the
        /// task-name pass finds two items, Milestones becomes those two, and EmptyValues is false.
        /// If no task, milestone or site name matches, Milestones becomes an empty collection and
        /// EmptyValues is true.
        /// </summary>
        private async Task BindMilestonesList()
        {
            var FilteredList = new ObservableCollection<MilestoneModel>();

            // Filtering needs a non-empty source and either a list currently shown or a search
            // already in progress.
            if ((!EmptyValues || IsSearching) && (_TempMilestones?.Count ?? 0) != 0)
            {
                List<MilestoneModel> FilterList = null;
                if (_FilterTextMilestone != null && _FilterTextMilestone != string.Empty)
                {
                    // FilterList is always null at this point, so the task-name search always runs
                    // first.
                    if (FilterList == null)
                        FilterList = _TempMilestones.Where(p => p.SR_Task_Name.ToLower().Contains(_FilterTextMilestone.ToLower())).ToList();

                    // The milestone name is searched only when no task name matched, and the site
                    // name only when neither did; matches from different fields are never
                    // combined.
                    if (FilterList.Count == 0)
                        FilterList = _TempMilestones.Where(p => p.Milestone_Name.ToLower().Contains(_FilterTextMilestone.ToLower())).ToList();

                    if (FilterList.Count == 0)
                        FilterList = _TempMilestones.Where(p => p.Site_Name.ToLower().Contains(_FilterTextMilestone.ToLower())).ToList();

                    if ((FilterList != null) && FilterList.Any())
                    {
                        FilteredList = new ObservableCollection<MilestoneModel>(FilterList);
                        EmptyValues = false;
                    }
                    else
                        EmptyValues = true;

                    // IsSearching stays true while the text is non-empty, so later rebinds keep
                    // filtering.
                    IsSearching = true;
                }
                else
                {
                    // The text was cleared after a search, so the full unfiltered list is shown
                    // again and the search and empty flags are reset.
                    if ((_TempMilestones != null) && IsSearching)
                    {
                        FilteredList = _TempMilestones;
                        IsSearching = false;
                        EmptyValues = false;
                    }
                    else
                        FilteredList = _milestones;
                }
            }
            else
            {
                // Reached when there is no source data, or when nothing is shown and no search is
                // running; with a search and non-empty text it falls back to the full
                // _TempMilestones.
                if (IsSearching)
                    if (!string.IsNullOrEmpty(_FilterTextMilestone))
                    {
                        FilteredList = _TempMilestones;
                        IsSearching = false;
                        EmptyValues = false;
                    }
                    else
                    {
                        FilteredList = _milestones;
                    }
                else
                    FilteredList = _milestones;
            }

            // Assigning through the property raises the change notification, so the view shows the
            // new list.
            Milestones = FilteredList;
        }
        /// <summary>
        /// The service result is a string that is shown as the alert message; there is no try block
        /// here, so a failed call leaves IsBusy true.
        /// </summary>
        private async void SendMilestonesToSubcoAction()
        {
            IsBusy = true;

            var response = await MilestonesServiceManager.SendMilestonesToSubco(CurrentPWO_Id, Company_Id);

            IsBusy = false;
            await Application.Current.MainPage.DisplayAlert(Resx.AppResources.ATLASMessage, response, Resx.AppResources.OK);
        }
        public override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
