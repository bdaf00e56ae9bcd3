/*
 * Drives a page that searches additional items for one work order, pulls matching rows from the
 * server ten at a time, and shows them from a local cache. GetSearchAdditionalItems is the single
 * load path. The search, clear, refresh and load-more commands only set filter and paging flags
 * before calling it. It reads the shared fields Count, AllCount, FirstView and RefreshCount to
 * decide whether to reset, query the total, or continue from the last row. Each page is written
 * into the repository, and the bound list is then re-read from it in full, so the list grows page
 * by page.
 */
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Views.AdditionalItems;
using BelvaRo.OfflineManager;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using GalaSoft.MvvmLight;
using Plugin.Connectivity;
using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using BelvaRo.Extensions;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;
using BelvaRo.MvvM.Models.AdditionalItems;

namespace BelvaRo.MvvM.ViewModels.AdditionalItems
{
    public class SearchAdditionalItemsViewModel : BaseViewModel, ITapLockMixin
    {
        /// <summary>
        /// Local store of fetched rows. The bound list is only ever assigned from its GetAll, so
        /// rows stay listed until a clear deletes them.
        /// </summary>
        AddAdditionalItemsRepository _AdditionalItemsRepository = new AddAdditionalItemsRepository();
        private List<BelvaRo.MvvM.Models.AdditionalItems.SearchAdditionalItems> _SearchAdditionalItems;
        public List<BelvaRo.MvvM.Models.AdditionalItems.SearchAdditionalItems> SearchAdditionalItems
        {
            get { return _SearchAdditionalItems; }
            set
            {
                _SearchAdditionalItems = value;
                RaisePropertyChanged(() => SearchAdditionalItems);
            }
        }

        /// <summary>
        /// Paging offset: zero before a first page, then the highest rownumber received, sent as
        /// the start of the next request.
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// Label text built from AppResources.LoadMoreAdditionalItems with Count and AllCount after
        /// each page that returns rows.
        /// </summary>
        private string _LoadMoreAdditionalItemsSelect;
        public string LoadMoreAdditionalItemsSelect
        {
            get
            {
                return _LoadMoreAdditionalItemsSelect;
            }
            set
            {
                _LoadMoreAdditionalItemsSelect = value;
                RaisePropertyChanged(() => LoadMoreAdditionalItemsSelect);
            }
        }

        private bool _EnableLoadMore;
        public bool EnableLoadMore
        {
            get
            {
                return _EnableLoadMore;
            }
            set
            {
                _EnableLoadMore = value;
                RaisePropertyChanged(() => EnableLoadMore);
            }
        }

        /// <summary>
        /// True once a page with rows has been loaded for the current filters. Load more relies on
        /// it to skip the total query and to tell "no more rows" apart from "no rows at all".
        /// </summary>
        private bool _FirstView;
        public bool FirstView
        {
            get
            {
                return _FirstView;
            }
            set
            {
                _FirstView = value;
                RaisePropertyChanged(() => FirstView);
            }
        }

        private BelvaRo.MvvM.Models.WorkOrderModel _WOCurrent;
        public BelvaRo.MvvM.Models.WorkOrderModel WOCurrent
        {
            get
            {
                return _WOCurrent;
            }
            set
            {
                _WOCurrent = value;
                RaisePropertyChanged(() => WOCurrent);
            }
        }

        private string _Item_Code = "";

        public string Item_Code
        {
            get
            {
                return _Item_Code;
            }
            set
            {
                _Item_Code = value;
                RaisePropertyChanged(() => Item_Code);
            }
        }

        private bool _EmptyValues;
        public bool EmptyValues
        {
            get
            {
                return _EmptyValues;
            }
            set
            {
                _EmptyValues = value;
                RaisePropertyChanged(() => EmptyValues);
            }
        }

        private bool isRefreshing { get; set; }
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }


        private bool _DisplayLoadMore;
        public bool DisplayLoadMore
        {
            get
            {
                return _DisplayLoadMore;
            }
            set
            {
                _DisplayLoadMore = value;
                RaisePropertyChanged(() => DisplayLoadMore);
            }
        }

        /// <summary>
        /// Total number of matches reported by the server for the current filters, compared with
        /// Count to decide whether load more is shown.
        /// </summary>
        private int _AllCount;

        public int AllCount
        {
            get
            {
                return _AllCount;
            }
            set
            {
                _AllCount = value;
                RaisePropertyChanged(() => AllCount);
            }
        }

        /// <summary>
        /// Set true to make the next load reset Count, AllCount and FirstView and empty the cache;
        /// set back to false after a load that returns rows.
        /// </summary>
        private bool _RefreshCount;

        public bool RefreshCount
        {
            get
            {
                return _RefreshCount;
            }
            set
            {
                _RefreshCount = value;
                RaisePropertyChanged(() => RefreshCount);
            }
        }

        /// <summary>
        /// Clears the cache; a caller that inserts new rows next awaits it, so that rows still
        /// being deleted are not taken for rows already cached.
        /// </summary>
        private async Task ClearCachedAdditionalItems()
        {
            var OfflineAdditionalItems = _AdditionalItemsRepository.GetAll();

            await DeleteAdditionalItems(OfflineAdditionalItems);
        }

        /// <summary>
        /// Runs only when connected; otherwise it shows an alert and changes no state. Declared
        /// async void, so callers cannot await it, and control returns to them at its first await.
        /// </summary>
        private async void GetSearchAdditionalItems()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;

                if (RefreshCount)
                {
                    Count = 0;
                    AllCount = 0;
                    FirstView = false;
                    await ClearCachedAdditionalItems();
                }

                // The total is queried only on a new search or a refresh. Load more calls arrive
                // with FirstView already true and skip it, keeping AllCount from the first query.
                if (!FirstView)
                {
                    Count = 0;
                    EmptyValues = false;
                    AllCount = await AdditionalItemsServiceManger.GetCountSearchAdditionalItems(Authentication.CurrentUser.CountryId, WOCurrent.PWO_ID.ToString(), Item_Code, SelectPickerDataType == null ? "" : SelectPickerDataType.Service_LSY_Type_ID.ToString());
                }

                // Requests the window from Count to Count + 10, sending an empty string when no
                // item type is chosen. Example: with AllCount 25, the first call asks for 0 to 10,
                // and if the rows are numbered 1 to 10, Count becomes 10. Load more then asks for
                // 10 to 20, then 20 to 30, after which Count 25 equals AllCount and load more is
                // hidden.
                List<SearchAdditionalItems> SearchAdditionalItemsModel = await AdditionalItemsServiceManger.GetSearchAdditionalItems(Authentication.CurrentUser.CountryId, WOCurrent.PWO_ID.ToString(), Item_Code, SelectPickerDataType == null ? "" : SelectPickerDataType.Service_LSY_Type_ID.ToString(), Count.ToString(), (Count + 10).ToString());

                if (SearchAdditionalItemsModel.Count > 0)
                {
                    // Insert LoadMore Offline
                    int maxrownumber = int.MinValue;
                    foreach (SearchAdditionalItems item in SearchAdditionalItemsModel)
                    {
                        int rownumber = Int32.Parse(item.rownumber);
                        maxrownumber = Math.Max(maxrownumber, rownumber);
                    }
                    Count = maxrownumber;
                    LoadMoreAdditionalItemsSelect = string.Format(AppResources.LoadMoreAdditionalItems, Count, AllCount);

                    // Rows whose rownumber is already cached are skipped, so a page fetched twice
                    // adds nothing.
                    await InsertAdditionalItems(SearchAdditionalItemsModel);
                    FirstView = true;
                    RefreshCount = false;
                }
                else if (FirstView)
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoMoreAdditionalItems, AppResources.OK);
                }
                else
                {
                    SearchAdditionalItems = _AdditionalItemsRepository.GetAll();
                    if (SearchAdditionalItems != null && SearchAdditionalItems.Count > 0)
                    {
                        EmptyValues = false;
                    }
                    else
                    {
                        EmptyValues = true;
                    }
                }

                // Re-reads the whole cache so the list holds every page loaded so far, not just
                // the latest one.
                SearchAdditionalItems = _AdditionalItemsRepository.GetAll();

                if (AllCount > Count)
                {
                    DisplayLoadMore = true;
                }
                else
                {
                    DisplayLoadMore = false;
                }

                IsBusy = false;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
        }

        /// <summary>
        /// Inserts each incoming row whose rownumber string matches no cached row, one awaited
        /// insert at a time. The returned value is the number of rows cached before the inserts,
        /// taken from the list read at the start; the only caller here discards it.
        /// </summary>
        private async Task<int> InsertAdditionalItems(List<SearchAdditionalItems> AdditionalItemsAPI)
        {
            var alreadyExistsOfflineAdditionalItems = _AdditionalItemsRepository.GetAll();

            SearchAdditionalItems ExistsAdditionalItems = null;

            foreach (SearchAdditionalItems AdditionalItem in AdditionalItemsAPI)
            {
                ExistsAdditionalItems = null;

                if (alreadyExistsOfflineAdditionalItems != null)
                {
                    ExistsAdditionalItems = alreadyExistsOfflineAdditionalItems
                            .Where(wo => wo.rownumber == AdditionalItem.rownumber)
                            .FirstOrDefault();
                }

                if (ExistsAdditionalItems == null)
                {
                    await _AdditionalItemsRepository.insertDataAsync(AdditionalItem);
                }
            }
            return alreadyExistsOfflineAdditionalItems.Count;
        }

        /// <summary>
        /// Hands the given list to the repository's bulk delete and passes back its integer result.
        /// </summary>
        private async Task<int> DeleteAdditionalItems(List<SearchAdditionalItems> alreadyExistsOfflineAdditionalItems)
        {
            return await _AdditionalItemsRepository.deleteAllDataAsync(alreadyExistsOfflineAdditionalItems);
        }

        private List<AdditionalItemsType> _PickerDataType { get; set; }
        public List<AdditionalItemsType> PickerDataType
        {
            get
            {
                return _PickerDataType;
            }
            set
            {
                _PickerDataType = value;
                RaisePropertyChanged(() => PickerDataType);
            }
        }

        private AdditionalItemsType _SelectPickerDataType { get; set; }
        public AdditionalItemsType SelectPickerDataType
        {
            get
            {
                return _SelectPickerDataType;
            }
            set
            {
                _SelectPickerDataType = value;
                RaisePropertyChanged(() => SelectPickerDataType);
            }
        }

        /// <summary>
        /// Fills the picker with item types for the user's country. It is started from the
        /// constructor without waiting, so PickerDataType stays null until the call finishes.
        /// </summary>
        private async void SetPickerDataType()
        {
            PickerDataType = await AdditionalItemsServiceManger.AdditionalItemType(Authentication.CurrentUser.CountryId);
        }

        /// <summary>
        /// FirstView false makes the first load query the total, and RefreshCount true resets
        /// paging. All three calls start without waiting for each other.
        /// </summary>
        public SearchAdditionalItemsViewModel(WorkOrderModel CurrentWO)
        {
            // Because RefreshCount is true, the first load also clears the cache and awaits that
            // clear before inserting, regardless of the unawaited clear started just below.
            this.WOCurrent = CurrentWO;
            this.FirstView = false;
            this.RefreshCount = true;
            ClearCachedAdditionalItems();
            GetSearchAdditionalItems();
            SetPickerDataType();
        }

        /// <summary>
        /// A new Command is built on each read. The tap lock stops a second tap from opening
        /// another page while the first is handled; it is released on the null path and after the
        /// alert or navigation completes.
        /// </summary>
        public Xamarin.Forms.Command ItemClick
        {
            get
            {
                return new Xamarin.Forms.Command(
                    async (item) =>
                    {


                        if (this.AcquireTapLock())
                        {
                            if (item == null)
                            {
                                this.ReleaseTapLock();
                                return;
                            }

                            SearchAdditionalItems SelectedItem = (SearchAdditionalItems)(item);


                            // For work orders with status ID 14, 25 or 11, an item whose type name
                            // contains free_text in any letter case is refused with an alert. Any
                            // other tap pushes AddAdditionalItems with the row and the work-order
                            // ID.
                            if ((WOCurrent.PWO_Status_ID == 14 || WOCurrent.PWO_Status_ID == 25 || WOCurrent.PWO_Status_ID == 11)
                                && SelectedItem.Service_LSY_Type_Name.ToLower().Contains("free_text"))
                            {
                                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.FreeTextitemcannotbeadded, AppResources.OK);
                            }
                            else
                            {
                                await Navigation.PushAsync(new AddAdditionalItems(SelectedItem, WOCurrent.PWO_ID));
                            }

                            item = null;
                            this.ReleaseTapLock();
                        }
                    }
                    );
            }


        }

        public TapLockMixinVars TapLockMixinVars
        {
            get;
            set;
        }

        public Xamarin.Forms.Command AdditionalItemsListView_Refreshing
        {
            get
            {
                return new Xamarin.Forms.Command(
                    () =>
                    {
                        // GetSearchAdditionalItems returns at its first await, so IsRefreshing is
                        // set back to false while the load goes on under IsBusy.
                        IsRefreshing = true;
                        RefreshCount = true;
                        GetSearchAdditionalItems();
                        IsRefreshing = false;
                    }
                    );
            }
        }

        public Xamarin.Forms.Command SearchAdditionalItems_Command
        {
            get
            {
                return new Xamarin.Forms.Command(
                    async () =>
                    {
                        // Resetting FirstView makes the load re-query the total and start from row
                        // zero. The cache is emptied first so the new results are not skipped as
                        // rows already cached under the same rownumber.
                        FirstView = false;
                        await ClearCachedAdditionalItems();
                        GetSearchAdditionalItems();
                    }
                    );
            }
        }

        public Xamarin.Forms.Command ClearSearchAdditionalItems_Command
        {
            get
            {
                return new Xamarin.Forms.Command(
                    () =>
                    {
                        // Drops both filters, so the queries send empty strings. RefreshCount
                        // makes the load reset paging and clear the cache.
                        SelectPickerDataType = null;
                        Item_Code = "";
                        RefreshCount = true;
                        GetSearchAdditionalItems();
                    }
                    );
            }
        }

        public ICommand TapLoadMoreCommand
        {
            get
            {
                return new Xamarin.Forms.Command(
                    () =>
                    {
                        // After a successful page, FirstView is true, so this continues from Count
                        // without fetching a new total. If the last load found nothing, FirstView
                        // is still false and loading starts again from row zero.
                        GetSearchAdditionalItems();
                    }
                );
            }
        }
    }
}
