/*
 * Shows the project sites that match a ProjectSiteSearchModel. It fetches them from
 * ProjectSiteServiceManager in windows of ten rows, stores them in the local ProjectSiteRepository
 * cache, and filters the cached rows. LoadData reads the server total into ProjectSitesCount,
 * empties the cache when online, fetches the first window through populateInfo and then binds the
 * list through BindProjectSiteList. TapLoadMoreCommand runs populateInfo again for later windows.
 * Paging continues while ProjectSiteRealcount, the number of cached rows, is below
 * ProjectSitesCount. FilterTextProjectSite drives BindProjectSiteList, and OnTextChanged searches
 * SearchText on a background thread; each filter tries one field at a time and keeps the first
 * field that yields matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.OfflineManager;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using BelvaRo.MvvM.Models.ProjectSite;
using BelvaRo.MvvM.Views.ProjectSite;
using Xamarin.Forms;
using Plugin.Connectivity;

namespace BelvaRo.MvvM.ViewModels.ProjectSite
{
    public class ProjectSiteListViewModel : BaseViewModel, ITapLockMixin
    {
        #region Variable Declaration

        /// <summary>
        /// Local cache of fetched sites. GetAll is read synchronously, while inserts and deletes
        /// are awaited.
        /// </summary>
        public ProjectSiteRepository _projectSiteRepository = new ProjectSiteRepository();

        /// <summary>
        /// DoSearchCommand and BindProjectSiteList write this field directly, so those writes raise
        /// no change notice. BindProjectSiteList keeps it true while a filter result is shown, so
        /// that clearing the filter later rebinds the whole cache.
        /// </summary>
        private bool _isSearching;

        /// <summary>
        /// Never null after a set, because the setter stores null as an empty string.
        /// </summary>
        private string _FilterTextProjectSite = string.Empty;

        /// <summary>
        /// Written from three places: the server total, the latest fetched window, and the filter
        /// result. When true and no search is running, BindProjectSiteList binds an empty list.
        /// </summary>
        private bool _EmptyValues;

        private bool _ReloadAgain;

        private bool _DisplaySearchBar;

        private bool _DisplayFilterBar;

        /// <summary>
        /// Set true in the constructor; BindProjectSiteList builds a list only while this is true.
        /// </summary>
        private bool _FirstView;

        private bool _DisplayLoadMore;

        /// <summary>
        /// Text of the load-more row, formatted from AppResources.LoadMoreProjectSites with the
        /// cached count and the server total; it is set to "" once both are equal.
        /// </summary>
        private string _LoadMoreProjectSites;

        private int populateInfoMax;

        /// <summary>
        /// State read by AcquireTapLock and ReleaseTapLock in ItemClick.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// FirstView must be set before LoadData, because BindProjectSiteList reads it. LoadData is
        /// async void, so the constructor returns while loading still runs.
        /// </summary>
        public ProjectSiteListViewModel(ProjectSiteSearchModel SearchObj)
        {
            ProjectSiteSearch = SearchObj;
            FirstView = true;

            LoadData();
        }

        /// <summary>
        /// The total is read before populateInfo because populateInfo only requests rows while
        /// ProjectSiteRealcount is below ProjectSitesCount; with a total of 0 nothing is fetched.
        /// </summary>
        private async void LoadData()
        {
            // Display Loader "Please wait"
            IsBusy = true;

            // Check if the Search is null, or is empty
            SearchProjectSiteList();

            //Get the number of Project Site Total
            if (ProjectSitesCount == 0)
            {
                // The total is fetched only while it is 0; a refresh resets it, so it is read
                // again.
                await GetProjectSitesCount();
            }
            // This snapshot is taken before the delete and is the list handed to
            // DeleteAllProjectSites.
            List<ProjectSiteModel> alreadyExistsOfflineProjectSites = _projectSiteRepository.GetAll();
            // Emptying the cache keeps it in step with ProjectSiteRealcount, which counts cached
            // rows and is reset to 0 on refresh. Rows left from an earlier load would shift where
            // the next page starts. Offline the cache is kept, as no page can replace it.
            if (CrossConnectivity.Current.IsConnected)
                await DeleteAllProjectSites(alreadyExistsOfflineProjectSites);

            await populateInfo();
            // Binding comes after populateInfo so that it sees the EmptyValues state set from the
            // fetched window.
            await BindProjectSiteList();
            IsBusy = false;
        }

        /// <summary>
        /// Fetches the next window only and does not call BindProjectSiteList. The list then shows
        /// the whole cache as InsertProjectSitesToOffline sets it, without re-applying
        /// FilterTextProjectSite.
        /// </summary>
        private async void SetMoreProjectSitePaging()
        {
            // Display Loader "Please wait"
            IsBusy = true;

            await populateInfo();

            // Stop Loader "Please wait"

            IsBusy = false;
        }

        private async Task<int> GetProjectSitesCount()
        {
            // Check if the phone is Online
            if (CrossConnectivity.Current.IsConnected)
            {
                string lastProjectSiteCount;
                int projectSiteCount = 0;

                // The service returns the total as a string, using the same criteria as the page
                // request in populateInfo.
                lastProjectSiteCount = await ProjectSiteServiceManager.ReadProjectSiteListCount(ProjectSiteSearch.Customer_ID,
                ProjectSiteSearch.Project_ID,
                ProjectSiteSearch.Site ,
                ProjectSiteSearch.Project_Site_Ref,
                ProjectSiteSearch.Project_Site_Status_ID);

                // A string that does not parse leaves the count at 0, which then sets EmptyValues
                // to true.
                int.TryParse(lastProjectSiteCount, out projectSiteCount);

                ProjectSitesCount = projectSiteCount;

                if (ProjectSitesCount == 0)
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
                // If the phone is not Online, return count to 0
                ProjectSitesCount = 0;
            }
            return ProjectSitesCount;
        }

        private async Task<int> DeleteAllProjectSites(List<ProjectSiteModel> alreadyExistsOfflineProjectSites)
        {
            int DeleteResult = await _projectSiteRepository.deleteAllDataAsync(alreadyExistsOfflineProjectSites);
            return DeleteResult;
        }

        /// <summary>
        /// Caches the new rows of one window, then shows the whole cache sorted by
        /// SR_Project_Site_ID, newest first. It returns the cached row count, which populateInfo
        /// stores as ProjectSiteRealcount.
        /// </summary>
        private async Task<int> InsertProjectSitesToOffline(List<ProjectSiteModel> ProjectSitesFromAPI,
            List<ProjectSiteModel> alreadyExistsOfflineProjectSites)
        {
            // EmptyValues reflects this window alone: true for a null or empty window.
            ValidateProjectSitesList(ProjectSitesFromAPI);

            ProjectSiteModel ExistsProjectSite = null;

            if (ProjectSitesFromAPI != null)
            {
                foreach (ProjectSiteModel projectSite in ProjectSitesFromAPI)
                {
                    if (alreadyExistsOfflineProjectSites != null)
                    {
                        // The match is by SR_Project_Site_ID against the snapshot taken before the
                        // API call, so a row already cached by an earlier window is not inserted
                        // again.
                        ExistsProjectSite = alreadyExistsOfflineProjectSites.Where(ps => ps.SR_Project_Site_ID == projectSite.SR_Project_Site_ID)
                            .FirstOrDefault();
                    }
                    // Check if the current ProjectSite already exists in the database
                    // If it does not Exist in the Database, insert it
                    if (ExistsProjectSite == null)
                    {
                        await _projectSiteRepository.insertDataAsync(projectSite);
                    }
                }
            }
            
            // Re-read so that the count includes the rows just inserted. For example, 10 rows
            // cached plus a window of 10 new rows returns 20.
            alreadyExistsOfflineProjectSites = _projectSiteRepository.GetAll();

            foreach (ProjectSiteModel ProjectSiteoffline in alreadyExistsOfflineProjectSites)
            {
                // populateInfo reset _projectSites to an empty collection before this call, so
                // after the loop it holds exactly the cached rows.
                _projectSites.Add(ProjectSiteoffline);
            }

            ProjectSites = _projectSites.OrderByDescending(ps => ps.SR_Project_Site_ID).ToObservableCollection();

            // The filter bar shows once the cache holds at least one row.
            DisplayFilterBar = alreadyExistsOfflineProjectSites.Count <= 0 ? false : true;

            if (ProjectSiteRealcount == ProjectSitesCount)
            {
                DisplayLoadMore = false;
                LoadMoreProjectSites = "";
            }

            return alreadyExistsOfflineProjectSites.Count;
        }

        private void ValidateProjectSitesList(List<ProjectSiteModel> projectSites)
        {
            if ((projectSites == null) || (projectSites.Count == 0))
            {
                EmptyValues = true;
            }
            else
            {
                EmptyValues = false;
            }
        }

        /// <summary>
        /// Hides the search bar only when no criteria are set. Example: all IDs are 0,
        /// Project_Site_Ref is "" and Site is "ABC"; the inner test fails, so the bar is shown. A
        /// null Project_Site_Ref with all IDs 0 hides it whatever Site holds.
        /// </summary>
        private void SearchProjectSiteList()
        {
            if (ProjectSiteSearch.Customer_ID == 0 && ProjectSiteSearch.Project_ID == 0 && ProjectSiteSearch.Project_Site_Status_ID == 0 &&
                (ProjectSiteSearch.Customer_ID == 0
                && ((ProjectSiteSearch.Project_Site_Ref == ""
                && ProjectSiteSearch.Site == "") ||
                ProjectSiteSearch.Project_Site_Ref == null)))
            {
                DisplaySearchBar = false;
            }
            else
            {
                DisplaySearchBar = true;
            }
        }

        public bool isSearching
        {
            get
            {
                return _isSearching;   // return the value from private field.
            }
            set
            {
                _isSearching = value;
                RaisePropertyChanged(() => isSearching);
            }
        }

        /// <summary>
        /// Backing store for ProjectSites. InsertProjectSitesToOffline appends to it without notice
        /// and then replaces ProjectSites with a sorted copy.
        /// </summary>
        private ObservableCollection<ProjectSiteModel> _projectSites { get; set; }

        public ObservableCollection<ProjectSiteModel> ProjectSites
        {
            get { return _projectSites; }
            set
            {
                _projectSites = value;
                RaisePropertyChanged(() => ProjectSites);
            }
        }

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

        public bool ReloadAgain
        {
            get
            {
                return _ReloadAgain;
            }
            set
            {
                _ReloadAgain = value;
                RaisePropertyChanged(() => ReloadAgain);
            }
        }

        public bool DisplaySearchBar
        {
            get
            {
                return _DisplaySearchBar;
            }
            set
            {
                _DisplaySearchBar = value;
                RaisePropertyChanged(() => DisplaySearchBar);
            }
        }

        public bool DisplayFilterBar
        {
            get
            {
                return _DisplayFilterBar;
            }
            set
            {
                _DisplayFilterBar = value;
                RaisePropertyChanged(() => DisplayFilterBar);
            }
        }

        public string FilterTextProjectSite
        {
            get
            {
                return _FilterTextProjectSite;
            }
            set
            {
                // Setting null while the text is "" still counts as a change, since "" differs
                // from null, so the filter runs.
                if (_FilterTextProjectSite != value)
                {
                    _FilterTextProjectSite = value ?? string.Empty;
                    RaisePropertyChanged(() => FilterTextProjectSite);
                    // Every change runs the filter at once; CanExecuteSearchCommand always returns
                    // true.
                    if (FilterViewCommand.CanExecute(null))
                        FilterViewCommand.Execute(null);
                }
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

        public ProjectSiteSearchModel ProjectSiteSearch { get; set; }
        /// <summary>
        /// Number of rows in the cache after the latest window; it becomes the start of the next
        /// request window. Refresh resets it to 0.
        /// </summary>
        public int ProjectSiteRealcount { get; set; }
        /// <summary>
        /// Server total for the current criteria; it is 0 when offline or when the count text does
        /// not parse.
        /// </summary>
        public int ProjectSitesCount { get; set; }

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

        public string LoadMoreProjectSites
        {
            get
            {
                return _LoadMoreProjectSites;
            }
            set
            {
                _LoadMoreProjectSites = value;
                RaisePropertyChanged(() => LoadMoreProjectSites);
            }
        }

        #endregion

        public Command RefreshProjectList
        {
            get
            {
                // A new Command is built on each get.
                return new Command(() =>
                {
                    IsRefreshing = true;
                    // Both counters must be 0 before LoadData: a total of 0 makes LoadData read
                    // the total again, and a cached count of 0 makes the first request start at
                    // row 1.
                    ProjectSiteRealcount = 0;
                    ProjectSitesCount = 0;
                    // This runs the filter through FilterViewCommand before LoadData starts.
                    FilterTextProjectSite = null;
                    LoadData();
                    // LoadData is not awaited, so this runs as soon as LoadData reaches its first
                    // pending await, while loading continues under IsBusy.
                    IsRefreshing = false;
                });
            }
        }

        public Command SearchViewCommand
        {
            get
            {
                return new Command(async item =>
                {
                    string[] buttons = SearchView();

                    // The sheet only lists the active criteria; the chosen entry is not used.
                    await Application.Current.MainPage.DisplayActionSheet(AppResources.Search, AppResources.Cancel, null, buttons);
                });
            }
        }


        public ICommand TapLoadMoreCommand => new Command(() =>
        {
            // Not awaited; populateInfo manages IsBusy itself.
            SetMoreProjectSitePaging();
        });

        #region SearchView
        /// <summary>
        /// Project_Site_Ref and Site are compared with "" only. A null value passes the test and
        /// gives a label with nothing after the colon, since string concatenation treats null as
        /// empty.
        /// </summary>
        string[] SearchView()
        {
            List<string> buttons = new List<string>();
            if (ProjectSiteSearch.Project_Site_Ref != "")
            {
                buttons.Add(AppResources.ProjectSiteRef + ": " + ProjectSiteSearch.Project_Site_Ref);
            }
            if (ProjectSiteSearch.Project_Site_Status_ID != 0)
            {
                buttons.Add(AppResources.Status + ": " + ProjectSiteSearch.Project_Site_Status_Name);
            }
            if (ProjectSiteSearch.Customer_ID != 0)
            {
                buttons.Add(AppResources.Customer + ": " + ProjectSiteSearch.Customer_Name);
            }
            if (ProjectSiteSearch.Project_ID != 0)
            {
                buttons.Add(AppResources.Project + ": " + ProjectSiteSearch.Project_Name);
            }
            if (ProjectSiteSearch.Site != "")
            {
                buttons.Add(AppResources.Site + ": " + ProjectSiteSearch.Site);
            }

            return buttons.ToArray();
        }

        #endregion

        #region SearchViewCommand

        public ICommand FilterViewCommand
        {
            get
            {
                // Created once and cached, so the CanExecute and Execute calls in the
                // FilterTextProjectSite setter use the same instance.
                _FilterViewCommand = _FilterViewCommand ?? new Command(DoSearchCommand, CanExecuteSearchCommand);
                return _FilterViewCommand;
            }
        }

        private Command _FilterViewCommand;

        private async void DoSearchCommand()
        {
            // Marking a search forces BindProjectSiteList past its EmptyValues check.
            _isSearching = true;
            await BindProjectSiteList();
        }

        private bool CanExecuteSearchCommand()
        {
            return true;
        }
        #endregion

        #region OnAppearing / OnDisappering

        public override void OnAppearing()
        {
        }

        public override void OnDisappearing()
        {
        }

        #endregion

        /// <summary>
        /// Requests the next window of rows, caches it, and updates the load-more row. It always
        /// returns 0; the cached count is stored in ProjectSiteRealcount instead.
        /// </summary>
        public async Task<int> populateInfo()
        {
            populateInfoMax++;
            // The shown list is reset first, because InsertProjectSitesToOffline appends the whole
            // cache to it.
            ProjectSites = new ObservableCollection<ProjectSiteModel>();
            
            try
            {
                IsBusy = true;
                // Check if the phone is Online
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Window example: with 0 cached the request asks for rows 1 to 10; with 10
                    // cached it asks for rows 11 to 20.
                    if (ProjectSiteRealcount < ProjectSitesCount)
                    {
                        DisplayLoadMore = true;

                        // Get already exists offline ProjectSites from database
                        List<ProjectSiteModel> alreadyExistsOfflineProjectSites = _projectSiteRepository.GetAll();

                        // Get ProjectSites list from API
                        List<ProjectSiteModel> TempProjectSites = await ProjectSiteServiceManager.ReadProjectSiteList(ProjectSiteSearch.Customer_ID,
                            ProjectSiteSearch.Project_ID,
                            ProjectSiteSearch.Site,
                            ProjectSiteSearch.Project_Site_Ref,
                            ProjectSiteSearch.Project_Site_Status_ID,
                            ProjectSiteRealcount + 1,
                            ProjectSiteRealcount + 10);

                        // Set realcount
                        if (TempProjectSites != null)
                        {
                            // A null response leaves the cached count and EmptyValues as they
                            // were.
                            ProjectSiteRealcount = await InsertProjectSitesToOffline(TempProjectSites, alreadyExistsOfflineProjectSites);
                        }

                        LoadMoreProjectSites = String.Format(AppResources.LoadMoreProjectSites, ProjectSiteRealcount, ProjectSitesCount);
                    }

                    // This also hides the row when the total is 0 and nothing was cached.
                    if (ProjectSiteRealcount == ProjectSitesCount)
                    {
                        DisplayLoadMore = false;
                        LoadMoreProjectSites = "";
                    }
                }
                else
                {
                    // Offline, the list stays empty from the reset above.
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any exception is swallowed, leaving the list as it was at the point of failure.
                IsBusy = false;
            }
            

            return 0;
        }

        #region Searching

        private string _SearchText { get; set; }

        /// <summary>
        /// Final text to use to search.
        /// </summary>
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                _SearchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }

        public Command OnTextChanged
        {
            get
            {
                return new Command(async item =>
                {
                    // Runs off the UI thread, so the result is handed to ProjectSites through
                    // BeginInvokeOnMainThread, since that property raises a change notice.
                    await Task.Run(() =>
                    {
                        // The stored sites are the full list; the shown list holds only the last
                        // results. The shown list is replaced on the main thread.
                        var allProjectSites = _projectSiteRepository.GetAll().OrderByDescending(ps => ps.SR_Project_Site_ID).ToObservableCollection();
                        if (!string.IsNullOrEmpty(SearchText))
                        {
                            string searchQuery = SearchText.ToLower();

                            // Fields are tried in order: reference, project name, status name,
                            // site name, site code, customer name. The first field with any match
                            // wins. Example: "north" matches no reference but matches two project
                            // names, so only those two show, even if a customer name also matches.
                            // The filter in BindProjectSiteList checks customer name second and
                            // has no site code step.
                            var results = allProjectSites.Where(p => p.SR_Project_Site_Ref.ToLower().Contains(searchQuery)).ToObservableCollection();

                            if (results.Count == 0)
                            {
                                results = allProjectSites.Where(p => p.Project_Name.ToLower().Contains(searchQuery)).ToObservableCollection();
                            }

                            if (results.Count == 0)
                            {
                                results = allProjectSites.Where(p => p.SR_Project_Site_Status_Name.ToLower().Contains(searchQuery)).ToObservableCollection();
                            }

                            if (results.Count == 0)
                            {
                                results = allProjectSites.Where(p => p.Site_Name != null && p.Site_Name.ToLower().Contains(searchQuery)).ToObservableCollection();
                            }

                            if (results.Count == 0)
                            {
                                results = allProjectSites.Where(p => p.Site_Code != null && p.Site_Code.ToLower().Contains(searchQuery)).ToObservableCollection();
                            }

                            if (results.Count == 0)
                            {
                                results = allProjectSites.Where(p => p.SPR_Customer_Name != null && p.SPR_Customer_Name.ToLower().Contains(searchQuery)).ToObservableCollection();
                            }
                            // Bind results.

                            Device.BeginInvokeOnMainThread(() => ProjectSites = results);
                        }
                        else
                        {
                            // An empty search text restores the whole cache, newest first.
                            Device.BeginInvokeOnMainThread(() => ProjectSites = allProjectSites);
                        }
                    });                    
                });
            }
        }

        #endregion
        #region ItemClick

        /// <summary>
        /// Command triggering navigation to the details of a selected ProjectSite record.
        /// </summary>
        public Command ItemClick
        {
            get
            {
                return new Command<object>(async (item) =>
                {
                    // The tap is dropped for a null item or when AcquireTapLock returns false.
                    if (item == null || !this.AcquireTapLock()) return;

                    ProjectSiteModel itemSelected = item as ProjectSiteModel;
                    item = null;

                    // ReleaseTapLock runs only after the push completes, so the two calls bracket
                    // the navigation.
                    await Navigation.PushAsync(new ProjectSiteInfoPage(itemSelected.SR_Project_Site_ID));
                    this.ReleaseTapLock();
                });
            }
        }
        #endregion

        #region BindProjectSiteList

        /// <summary>
        /// Chooses what ProjectSites shows from the cache, the current filter text and
        /// _isSearching. Otherwise the list filled by populateInfo is kept. Whatever is chosen is
        /// sorted newest first.
        /// </summary>
        private async Task BindProjectSiteList()
        {
            ObservableCollection<ProjectSiteModel> projectSitesToBind = new ObservableCollection<ProjectSiteModel>();

            // When EmptyValues is true and no search is marked, nothing is added, so an empty list
            // is bound.
            if (!_EmptyValues || _isSearching)
            {
                if (FirstView)
                {
                    // Get the Project Sites stored in Offline First
                    ObservableCollection<ProjectSiteModel> offlineProjectSites = new ObservableCollection<ProjectSiteModel>(_projectSiteRepository.GetAll());

                    if ((offlineProjectSites != null ? offlineProjectSites.Count : 0) != 0)
                    {
                        List<ProjectSiteModel> filteredProjectSites = null;

                        if (_FilterTextProjectSite != null && _FilterTextProjectSite != string.Empty)
                        {
                            // Tries reference, customer name, project name, status name and site
                            // name in order, keeping the first non-empty match. Example: "acme"
                            // matches no reference but matches three customer names, so only those
                            // three are bound.
                            filteredProjectSites = offlineProjectSites.Where(p => p.SR_Project_Site_Ref.ToLower().Contains(_FilterTextProjectSite.ToLower())).ToList();

                            if (filteredProjectSites.Count == 0)
                            {
                                filteredProjectSites = offlineProjectSites.Where(p => p.SPR_Customer_Name != null && p.SPR_Customer_Name.ToLower().Contains(_FilterTextProjectSite.ToLower())).ToList();
                            }

                            if (filteredProjectSites.Count == 0)
                            {
                                filteredProjectSites = offlineProjectSites.Where(p => p.Project_Name.ToLower().Contains(_FilterTextProjectSite.ToLower())).ToList();
                            }

                            if (filteredProjectSites.Count == 0)
                            {
                                filteredProjectSites = offlineProjectSites.Where(p => p.SR_Project_Site_Status_Name.ToLower().Contains(_FilterTextProjectSite.ToLower())).ToList();
                            }

                            if (filteredProjectSites.Count == 0)
                            {
                                filteredProjectSites = offlineProjectSites.Where(p => p.Site_Name != null && p.Site_Name.ToLower().Contains(_FilterTextProjectSite.ToLower())).ToList();
                            }

                            if (filteredProjectSites != null && filteredProjectSites.Any())
                            {
                                projectSitesToBind = new ObservableCollection<ProjectSiteModel>(filteredProjectSites);
                                EmptyValues = false;
                            }
                            else
                            {
                                EmptyValues = true;
                            }

                            // Stays true so that clearing the text later takes the branch that
                            // restores the whole cache.
                            _isSearching = true;
                        }
                        else if (offlineProjectSites != null && _isSearching)
                        {
                            // The filter text has been cleared after a search, so the whole cache
                            // is restored and the search mark is dropped.
                            projectSitesToBind = offlineProjectSites;
                            _isSearching = false;
                            EmptyValues = false;
                        }
                        else
                        {
                            // No filter and no search, so the list filled by populateInfo is kept.
                            projectSitesToBind = _projectSites;
                        }
                    }
                    else if (_isSearching && _FilterTextProjectSite != null && _FilterTextProjectSite != string.Empty)
                    {
                        // The cache is empty here, so this binds an empty list and ends the
                        // search.
                        projectSitesToBind = offlineProjectSites;
                        _isSearching = false;
                        EmptyValues = false;
                    }
                    else
                    {
                        projectSitesToBind = _projectSites;
                    }
                }
            }

            // The sort runs only on a non-empty list.
            if (projectSitesToBind.Count > 0)
            {
                projectSitesToBind = projectSitesToBind.OrderByDescending(dt => dt.SR_Project_Site_ID).ToObservableCollection();
            }

            // Binding an empty collection is how the list is cleared when nothing matched or
            // nothing is cached.
            ProjectSites = projectSitesToBind;
        }

        #endregion
    }
}
