/*
 * Backs a paged work-order list. On creation and on pull-to-refresh, LoadData reads the server
 * total for the criteria in SearchGARRALIAProp, empties the local store when online, then fetches
 * pages of ten through WorkOrderServiceManager into the store via WorkOrderRepository. Each page
 * rebuilds WorkOrders from everything in the store, so the list grows page by page, and
 * WoRealcount against WOsCount decides whether the load-more row shows. BindWOList then chooses
 * what the list shows: the paged collection, or the stored rows narrowed by the filter text, with
 * _isSearching and EmptyValues carrying that state between calls. Tapping a row opens WOHome under
 * a tap lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using Xamarin.Forms;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using BelvaRo.Resx;
using BelvaRo.Enums;
using BelvaRo.OfflineManager;
using BelvaRo.MvvM.Views;
using BelvaRo.Extensions;

namespace BelvaRo.MvvM.ViewModels.WorkOrder
{
    public class WOListViewModel : BaseViewModel, ITapLockMixin
	{
       /// <summary>
       /// The constructor always overwrites this null initializer, and its optional argument
       /// defaults to an empty string; the value goes unchanged into both the count and the page
       /// requests.
       /// </summary>
       private string CurrentFilterAction = null;
        /// <summary>
        /// Local store of work orders: LoadData empties it when online, each fetched page is added
        /// to it, and both the displayed list and the filter read from it.
        /// </summary>
        private WorkOrderRepository _WorkOrderRepository = new WorkOrderRepository();
        private String _FilterTextWorkOrder = string.Empty;
        private int populateInfoMax = 0;

        public int SR_Project_Site_ID { get; set; }
		/// <summary>
		/// Number of rows in the local store after the last page, as returned by InsertWOAssign;
		/// the next page asks for rows WoRealcount + 1 to WoRealcount + 10.
		/// </summary>
		public int WoRealcount { get; set; }
		/// <summary>
		/// Server total for the current criteria; paging stops once WoRealcount reaches it.
		/// </summary>
		public int WOsCount { get; set; }

        public WOListViewModel(SearchSDTWO SearchGARRALIA, int SR_Project_Site_ID, string CurrentAction = "")
		{
            this.CurrentFilterAction = CurrentAction; 
            this.SearchGARRALIAProp = SearchGARRALIA;
            this.SR_Project_Site_ID = SR_Project_Site_ID;
            // BindWOList fills the list only while FirstView is true.
            FirstView = true;
            // LoadData is async void and is not awaited, so the constructor returns while the
            // count and first page are still loading; IsBusy tracks that load.
            LoadData();
		}

        private bool _FirstView;
        public bool FirstView
        {
            get { return _FirstView; }
            set
            {
                _FirstView = value;
                RaisePropertyChanged(() => FirstView);
            }
        }

        private bool _DisplayLoadMore;
        public bool DisplayLoadMore
        {
            get { return _DisplayLoadMore; }
            set
            {
                _DisplayLoadMore = value;
                RaisePropertyChanged(() => DisplayLoadMore);
            }
        }

        private string _LoadMoreWO;
        public string LoadMoreWO
        {
            get { return _LoadMoreWO; }
            set
            {
                _LoadMoreWO = value;
                RaisePropertyChanged(() => LoadMoreWO);
            }
        }

        /// <summary>
        /// Feeds the server requests, the search bar visibility and the action sheet; it must be
        /// non-null by the time LoadData runs.
        /// </summary>
        public SearchSDTWO SearchGARRALIAProp { get; set; }

        /// <summary>
        /// True when there is nothing to show: set from the server count, from an empty page and
        /// from a filter with no match. While true and no search is under way, BindWOList shows an
        /// empty list.
        /// </summary>
        private bool _EmptyValues;
        public bool EmptyValues
        {
            get { return _EmptyValues; }
            set
            {
                _EmptyValues = value;
                RaisePropertyChanged(() => EmptyValues);
            }
        }

        private bool _DisplaySearchBar;
        public bool DisplaySearchBar
        {
            get { return _DisplaySearchBar; }
            set
            {
                _DisplaySearchBar = value;
                RaisePropertyChanged(() => DisplaySearchBar);
            }
        }

        private bool _DisplayFilterBar;
        public bool DisplayFilterBar
        {
            get { return _DisplayFilterBar; }
            set
            {
                _DisplayFilterBar = value;
                RaisePropertyChanged(() => DisplayFilterBar);
            }
        }

        public string FilterTextWorkOrder
        {
            get { return _FilterTextWorkOrder; }
            set
            {
                // The comparison runs before null becomes an empty string, so assigning null while
                // the text is already empty still reruns the filter; the refresh command's null
                // assignment goes this way.
                if (_FilterTextWorkOrder != value)
                {
                    _FilterTextWorkOrder = value ?? String.Empty;
                    RaisePropertyChanged(() => FilterTextWorkOrder);

                    // Every change runs the filter command, which marks a search and calls
                    // BindWOList; with CanExecute always true this fires on each keystroke.
                    if (FilterViewCommand.CanExecute(null))
                    {
                        FilterViewCommand.Execute(null);
                    }
                }
            }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public Command WoListView_Refreshing
        {
            get
            {
                // Each get builds a new command. IsRefreshing returns to false as soon as LoadData
                // reaches its first await, because LoadData is async void and not awaited; the
                // rest of the load shows through IsBusy.
                return new Command(
                    () =>
                            {
                                IsRefreshing = true;
                                // Zeroing WoRealcount makes paging restart from row 1.
                                WoRealcount = 0;
                                WOsCount = 0;
                                // Goes through the setter, so BindWOList runs once here before
                                // LoadData reloads.
                                FilterTextWorkOrder = null;
                                LoadData();
                                IsRefreshing = false;
                            }
                );
            }
        }

        public Command ItemClick
        {
            get
            {
                return new Command(
                    async (item) => {
                        // A second tap is ignored until the first navigation finishes; both the
                        // null path and the path after navigation release the lock.
                        if (this.AcquireTapLock())
                        {
                            if (item == null)
                            {
                                this.ReleaseTapLock();
                                return;
                            }

                            // An item that is not a WorkOrderModel becomes null here and is still
                            // passed to WOHome.
                            WorkOrderModel result = item as WorkOrderModel;
                            item = null;

                            await this.Navigation.PushAsync(new WOHome(result));

                            this.ReleaseTapLock();
                        }
                    }
                );
            }
        }

        public Command SearchViewCommand
        {
            get
            {
                return new Command(async (item) =>
                {
                    // The sheet lists one line per active criterion, built by SearchView, under
                    // the Search title with a Cancel button.
                    String[] SearchOptions = SearchView();
                    await Application.Current.MainPage.DisplayActionSheet(AppResources.Search, AppResources.Cancel, null, SearchOptions);
                });
            }
        }

        /// <summary>
        /// populateInfo swaps in a new empty collection before each page and InsertWOAssign fills
        /// it from the store; BindWOList falls back to it when no filter applies.
        /// </summary>
        private ObservableCollection<WorkOrderModel> _workOrders { get; set; }
        public ObservableCollection<WorkOrderModel> WorkOrders
        {
            get { return _workOrders; }
            set
            {
				_workOrders = value;
                RaisePropertyChanged(() => WorkOrders);
            }
        }

        public System.Windows.Input.ICommand TapLoadMoreCommand
        {
            get
            {
                // Loads the next page without emptying the store, so pages accumulate and the list
                // is rebuilt from all of them.
                return new Command(() => SetMoreWorkOrderPaging());
            }
        }

        private Command _FilterViewCommand = null;
        public System.Windows.Input.ICommand FilterViewCommand
        {
            get
            {
                // Created once and reused, unlike the other commands, so the setter's CanExecute
                // and Execute act on one instance.
                _FilterViewCommand = _FilterViewCommand ?? new Command(DoSearchCommand, CanExecuteSearchCommand);

                return _FilterViewCommand;
            }
        }

        /// <summary>
        /// Set when a filter runs; BindWOList clears it after showing the unfiltered store and
        /// keeps it set while filter text remains.
        /// </summary>
        private bool _isSearching = false;

        public bool isSearching
        {
            get { return _isSearching; }
            set
            {
                _isSearching = value;
                RaisePropertyChanged(() => isSearching);
            }
        }

        #region Private Methods

        /// <summary>
        /// Order matters: search bar state and server total first, then the store is emptied only
        /// when online, then the first page fills WorkOrders, and BindWOList runs last so it sees
        /// those rows.
        /// </summary>
        async void LoadData()
        {
            IsBusy = true;

            SearchWOList();

            // The server total is fetched only while WOsCount is 0. A refresh resets WoRealcount
            // and WOsCount, so the total is read again.
            if (WOsCount == 0)
            {
                await GetCountWorkOrder();
            }
            
            List<WorkOrderModel> alreadyExistsOfflineWos = _WorkOrderRepository.GetAll();
            // The rows read just above go to deleteAllDataAsync before the next page is fetched;
            // offline they are kept, as no page can replace them. InsertWOAssign's duplicate
            // check later uses a fresh read of the store.
            if (CrossConnectivity.Current.IsConnected)
                await DeleteWONotAssign(alreadyExistsOfflineWos);
            await populateInfo();
            await BindWOList();

            IsBusy = false;
        }

        /// <summary>
        /// Neither empties the store nor calls BindWOList, so WorkOrders becomes all stored rows
        /// even while filter text is entered.
        /// </summary>
        private async void SetMoreWorkOrderPaging()
        {
            IsBusy = true;

            await populateInfo();

            IsBusy = false;
        }

        /// <summary>
        /// Always returns 0; the counters and WorkOrders carry the result. Any exception is caught
        /// and leaves WorkOrders as built so far.
        /// </summary>
        private async Task<int> populateInfo()
		{
			populateInfoMax++;
			// When no page is fetched (offline, or nothing left to load) the list stays this empty
			// collection.
			WorkOrders = new ObservableCollection<WorkOrderModel>();
			try
			{
                if (CrossConnectivity.Current.IsConnected)
				{                    
					// Example: with WOsCount 25 and no duplicates, three loads ask for rows 1–10,
					// 11–20 and 21–30; the store then holds 25 rows, WoRealcount equals WOsCount
					// and the load-more row is hidden.
					if (WoRealcount < WOsCount)
					{
						DisplayLoadMore = true;

                        List<WorkOrderModel> alreadyExistsOfflineWos = _WorkOrderRepository.GetAll();
                        List<WorkOrderModel> WorkOrdersAPI = await WorkOrderServiceManager.ReadAllWorkOrders(WoRealcount + 1, WoRealcount + 10, SearchGARRALIAProp, SR_Project_Site_ID, CurrentFilterAction);

						if (WorkOrdersAPI != null)
						{
                            // WoRealcount becomes the number of rows now in the store, not the
                            // page size, so rows already stored shift where the next page starts.
                            WoRealcount = await InsertWOAssign(WorkOrdersAPI, alreadyExistsOfflineWos);
						}

						//Mostramos el resultado
						LoadMoreWO = String.Format(AppResources.LoadMoreWO, WoRealcount, WOsCount);
					}
					// Checked with the updated WoRealcount; with a total of 0 this clears the
					// label without any fetch.
					if (WoRealcount == WOsCount)
					{
						DisplayLoadMore = false;
						LoadMoreWO = "";
					}
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
				}
			}
			catch (Exception)
			{
			}

			return 0;
		}

		/// <summary>
		/// The row range is sent as for a page, but the result is kept as the total; offline the
		/// total becomes 0 and EmptyValues is left unchanged.
		/// </summary>
		private async Task<int> GetCountWorkOrder()
		{
			if (CrossConnectivity.Current.IsConnected)
			{
				WOsCount = await WorkOrderServiceManager.CountReadAllWorkOrders(WoRealcount + 1, WoRealcount + 10, this.SearchGARRALIAProp, SR_Project_Site_ID, CurrentFilterAction);
				if (WOsCount == 0)
				{
					EmptyValues = true;
				}
				else
				{
					EmptyValues = false;
				}
			}
			else
			{
				WOsCount = 0;
			}
			return WOsCount;
		}

		/// <summary>
		/// Hands the rows read in LoadData to the repository's deleteAllDataAsync and returns its
		/// result.
		/// </summary>
		private async Task<int> DeleteWONotAssign(List<WorkOrderModel> alreadyExistsOfflineWos)
		{
			return await this._WorkOrderRepository.deleteAllDataAsync(alreadyExistsOfflineWos);
		}

        /// <summary>
        /// Adds each fetched order whose PWO_ID is not in the given store snapshot, colours the
        /// fetched objects by status, then rebuilds _workOrders from a new store read and returns
        /// that row count.
        /// </summary>
        private async Task<int> InsertWOAssign(List<WorkOrderModel> WorkOrdersAPI, List<WorkOrderModel> alreadyExistsOfflineWos)
		{
            ValidtionWOList(WorkOrdersAPI);
            WorkOrderModel ExistsWO = null;

			foreach (var workOrder in WorkOrdersAPI)
			{
				if (alreadyExistsOfflineWos != null)
				{
                    ExistsWO = alreadyExistsOfflineWos.Where(wo => wo.PWO_ID == workOrder.PWO_ID).FirstOrDefault();
				}

				if (ExistsWO == null)
				{
                    await _WorkOrderRepository.insertDataAsync(workOrder);
				}
                // Colours are set on the fetched objects after the insert call; the rows added to
                // the list below come from the new store read.
                if (workOrder.PWO_Status_Name == eSubcoInternalStatus.Assigned)
                {
                    workOrder.Internal_Status_Color = Color.Gray;
                }
                else if (workOrder.PWO_Status_Name == eSubcoInternalStatus.AcceptedByTech)
                {
                    workOrder.Internal_Status_Color = Color.FromHex("#ffa500");//Naranja
                }
                else if (workOrder.PWO_Status_Name == eSubcoInternalStatus.RejectedByTech)
                {
                    workOrder.Internal_Status_Color = Color.Red;
                }
                else if (workOrder.PWO_Status_Name == eSubcoInternalStatus.InProgress)
                {
                    // In progress is the one status that also sets a background colour.
                    workOrder.Internal_Status_Color = Color.White;
                    workOrder.Internal_Status_BackColor = Color.FromHex("#006400");
                }
                else if (workOrder.PWO_Status_Name == eSubcoInternalStatus.Pending)
                {
                    workOrder.Internal_Status_Color = Color.FromHex("#ADD8E6");//Azul claro
                }
                else if (workOrder.PWO_Status_Name == eSubcoInternalStatus.Completed)
                {
                    workOrder.Internal_Status_Color = Color.FromHex("#55e355");//Verde claro
                }
                else
                {
                    // Any other status gets the colour used as the in-progress background.
                    workOrder.Internal_Status_Color = Color.FromHex("#006400");
                }
			}

            // Re-read so the list holds rows from earlier pages as well as the ones just inserted.
            alreadyExistsOfflineWos = _WorkOrderRepository.GetAll();

            foreach (WorkOrderModel wo in alreadyExistsOfflineWos)
			{
				_workOrders.Add(wo);
			}

			// The filter bar shows whenever the store holds any row.
			if (alreadyExistsOfflineWos.Count > 0)
			{
				DisplayFilterBar = true;
			}
			else
			{
				DisplayFilterBar = false;
			}

			// WoRealcount still holds the count from before this page, because the caller assigns
			// it from this method's return value.
			if (WoRealcount == WOsCount)
			{
				DisplayLoadMore = false;
				LoadMoreWO = "";
			}

            return alreadyExistsOfflineWos.Count;
		}

        /// <summary>
        /// Judges the fetched page alone: true for null or no rows, otherwise false.
        /// </summary>
        private void ValidtionWOList(List<WorkOrderModel> workOrders)
		{
            if (workOrders == null || workOrders.Count == 0)
			{
                EmptyValues = true;
				return;
			}
			else
			{
				EmptyValues = false;
			}
		}

		/// <summary>
		/// Hides the search bar only when no criterion is set: all four IDs are 0, SRM is "0",
		/// CategoryWO is empty, and WO_Ref, SiteA and SiteB are all empty strings or all null. A
		/// mix, such as WO_Ref null with SiteA empty, counts as a criterion and shows the bar.
		/// </summary>
		private void SearchWOList()
		{
			if (SearchGARRALIAProp.Customer_ID == 0 &&
				SearchGARRALIAProp.Project_ID == 0 &&
				SearchGARRALIAProp.PWO_Status_ID == 0 &&
                SearchGARRALIAProp.Supplier_ID == 0 &&
				(
					(SearchGARRALIAProp.WO_Ref == "" && SearchGARRALIAProp.SiteA == "" && SearchGARRALIAProp.SiteB == "") ||
					(SearchGARRALIAProp.WO_Ref == null && SearchGARRALIAProp.SiteA == null && SearchGARRALIAProp.SiteB == null)
				) &&
				(SearchGARRALIAProp.SRM == "0" && SearchGARRALIAProp.CategoryWO == ""))
			{
				DisplaySearchBar = false;
				return;
			}
			else
			{
				DisplaySearchBar = true;
			}
		}

		/// <summary>
		/// Builds one labelled line per criterion that differs from its unset value; text fields
		/// are compared with the empty string, IDs with 0.
		/// </summary>
		private String[] SearchView()
		{
			var candidates = new List<String>();
			if (SearchGARRALIAProp.WO_Ref != "")
			{
                candidates.Add(AppResources.WO_Ref + ": " + SearchGARRALIAProp.WO_Ref);
			}
			if (SearchGARRALIAProp.CategoryWO != "")
			{
                candidates.Add(AppResources.WO_Category + ": " + SearchGARRALIAProp.CategoryWO);
			}

			if (SearchGARRALIAProp.PWO_Status_ID != 0)
			{
                candidates.Add(AppResources.Status + ": " + SearchGARRALIAProp.PWO_Status_Name);
			}
            if (SearchGARRALIAProp.Supplier_ID != 0)
            {
                candidates.Add(AppResources.Supplier + ": " + SearchGARRALIAProp.Supplier_Name);
            }
			if (SearchGARRALIAProp.Customer_ID != 0)
			{
				candidates.Add(AppResources.Customer + ": " + SearchGARRALIAProp.Customer_Name);
			}

			if (SearchGARRALIAProp.Project_ID != 0)
			{
				candidates.Add(AppResources.Project + ": " + SearchGARRALIAProp.Project_Name);
			}

			if (SearchGARRALIAProp.SiteA != "")
			{
                candidates.Add(AppResources.SiteA + ": " + SearchGARRALIAProp.SiteA);
			}

			if (SearchGARRALIAProp.SiteB != "")
			{
				candidates.Add(AppResources.SiteB + ": " + SearchGARRALIAProp.SiteB);
			}

			if (SearchGARRALIAProp.SRM != "0" && SearchGARRALIAProp.SRM != "")
			{
                // SRM "1" shows the SRM label as its value; any other value besides "0" and empty
                // shows the non-SRM label.
                candidates.Add(AppResources.SRM + ": " + (SearchGARRALIAProp.SRM == "1" ? AppResources.SRM : AppResources.NonSRM));
			}
            if (SearchGARRALIAProp.SR_Project_Site != null && SearchGARRALIAProp.SR_Project_Site != "0" && SearchGARRALIAProp.SR_Project_Site != "")
            {
                candidates.Add(AppResources.ProjectSiteRef + ": " + SearchGARRALIAProp.SR_Project_Site);
            }

			return candidates.ToArray();
		}

		private async void DoSearchCommand()
		{
            // Writes the backing field, not the property, so no isSearching change is raised.
            _isSearching = true;
            await this.BindWOList();
        }

		private Boolean CanExecuteSearchCommand()
		{
			// Always true, so every text change runs the filter.
			return true;
		}
		#endregion

		public async Task BindWOList()
		{
            // Starts empty, so the list is cleared when EmptyValues is set and no search is under
            // way, or when FirstView is false.
            var res = new ObservableCollection<WorkOrderModel>();
            if (!this._EmptyValues || _isSearching)
            {
                if (this.FirstView)
                {
                    #region Offline Search
                    // The filter works on the whole store, so it covers every page loaded so far.
                    var alreadyExistsOfflineWos = new ObservableCollection<WorkOrderModel>(_WorkOrderRepository.GetAll());//Wo's cargados offline.

                    if (alreadyExistsOfflineWos != null && alreadyExistsOfflineWos.Count != 0)
                    {
                        List<WorkOrderModel> filtered = null;
                        if (_FilterTextWorkOrder != null && _FilterTextWorkOrder != string.Empty)
                        {
                            #region Filter WorkOrder By [list Params]
                            // Fields are tried in turn and the first one with any case-insensitive
                            // substring match wins; matches are not merged. Example: with "abc",
                            // if two orders match by WO_Ref and a third only by customer name,
                            // just the two WO_Ref orders are shown.
                            if (filtered == null)//WO_Ref
                            {
                                filtered = alreadyExistsOfflineWos.Where(p => p.WO_Ref.ToLower().Contains(_FilterTextWorkOrder.ToLower())).ToList();
                            }
                            if (filtered.Count == 0)
                            {
                                // Customer name is the one field skipped when null.
                                filtered = alreadyExistsOfflineWos.Where(p => p.SPR_Customer_Name != null && p.SPR_Customer_Name.ToLower().Contains(_FilterTextWorkOrder.ToLower())).ToList();
                            }
                            if (filtered.Count == 0)
                            {
                                filtered = alreadyExistsOfflineWos.Where(p => p.Company_Name.ToLower().Contains(_FilterTextWorkOrder.ToLower())).ToList();
                            }
                            if (filtered.Count == 0)
                            {
                                filtered = alreadyExistsOfflineWos.Where(p => p.Creator.ToLower().Contains(_FilterTextWorkOrder.ToLower())).ToList();
                            }
                            if (filtered.Count == 0)
                            {
                                filtered = alreadyExistsOfflineWos.Where(p => p.Project_Name.ToLower().Contains(_FilterTextWorkOrder.ToLower())).ToList();
                            }
                            if (filtered.Count == 0)
                            {
                                filtered = alreadyExistsOfflineWos.Where(p => p.PWO_Status_Name.ToLower().Contains(_FilterTextWorkOrder.ToLower())).ToList();
                            }
                            if (filtered.Count == 0)
                            {
                                filtered = alreadyExistsOfflineWos.Where(p => p.SiteA.ToLower().Contains(_FilterTextWorkOrder.ToLower())).ToList();
                            }
                            #endregion

                            if (filtered != null && filtered.Any())
                            {
                                res = new ObservableCollection<WorkOrderModel>(filtered);
                                EmptyValues = false;
                            }
                            else
                            {
                                EmptyValues = true;
                            }

                            // Kept true so that after a no-match result, which sets EmptyValues,
                            // the next keystroke still gets past the guard above.
                            this._isSearching = true;
                        }
                        else if (alreadyExistsOfflineWos != null && _isSearching)
                        {
                            // Filter text was cleared: show the whole store once and end the
                            // search state.
                            res = alreadyExistsOfflineWos;
                            _isSearching = false;
                            EmptyValues = false;
                        }
                        else
                        {
                            // No search: show the paged collection as populateInfo left it.
                            res = this._workOrders;
                        }
                    }
                    else if (_isSearching && _FilterTextWorkOrder != null && _FilterTextWorkOrder != string.Empty)
                    {
                        // Store empty but filter text present: the list becomes the empty store
                        // collection and the search state ends.
                        res = alreadyExistsOfflineWos;
                        _isSearching = false;
                        EmptyValues = false;
                    }
                    else
                    {
                        res = this._workOrders;
                    }
                    #endregion
                }
            }

                // Raises the WorkOrders change even when res is the same _workOrders instance.
                WorkOrders = res; 
		}

		/// <summary>
		/// State used by AcquireTapLock and ReleaseTapLock in ItemClick.
		/// </summary>
		TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        public void Dispose()
        {
           // Only suppresses finalization; nothing the view model holds is released here.
           GC.SuppressFinalize(this);  

        }
	}
}
