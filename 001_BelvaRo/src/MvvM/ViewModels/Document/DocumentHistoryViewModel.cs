/*
 * Pages one document's history from the document service into a local offline store, then shows
 * the stored rows, newest version first, in a bindable list. Construction starts LoadData, which
 * fetches the total once, clears the cache when online and binds the first page. The load-more
 * command calls BindHistoryList again for the next page of 10. The refresh command zeroes both
 * counters and reruns LoadData. DocumentHistoryRealcount is both the paging offset and the number
 * of stored rows for this document, and load more stays visible until it equals
 * DocumentHistoryCount.
 */
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Document;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using BelvaRo.OfflineManager;
using GalaSoft.MvvmLight.Views;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Document
{
    public class DocumentHistoryViewModel : BaseViewModel, ITapLockMixin
    {
        public DocumentHistoryRepository _documentHistoryRepository = new DocumentHistoryRepository();

        private bool _isRefreshing;
        private bool _DisplayLoadMore;
        private string _LoadMoreDocumentHistory;
        private int populateInfoMax;

        /// <summary>
        /// Backing state for the tap-lock mixin used by ItemClick.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        public int DocumentId { get; set; }

        private ObservableCollection<SR_Document_History_Entity> _lstDocHistory { get; set; }
        public ObservableCollection<SR_Document_History_Entity> LstDocHistory
        {
            get
            {
                return _lstDocHistory;
            }

            set
            {
                _lstDocHistory = value;
                this.RaisePropertyChanged(() => LstDocHistory);
            }
        }

        private bool _isNoData { get; set; }
        public bool IsNoData
        {
            get { return _isNoData; }

            set
            {
                _isNoData = value;
                this.RaisePropertyChanged(() => IsNoData);
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                this.RaisePropertyChanged(() => IsRefreshing);
            }
        }

        /// <summary>
        /// Number of rows stored locally for this document, also used as the start offset of the
        /// next page request.
        /// </summary>
        public int DocumentHistoryRealcount { get; set; }

        /// <summary>
        /// Total reported by the service; zero when not yet fetched, fetched offline, or
        /// unparsable.
        /// </summary>
        public int DocumentHistoryCount { get; set; }

        public bool DisplayLoadMore
        {
            get { return _DisplayLoadMore; }

            set
            {
                _DisplayLoadMore = value;
                this.RaisePropertyChanged(() => DisplayLoadMore);
            }
        }

        public string LoadMoreDocumentHistory
        {
            get
            {
                return _LoadMoreDocumentHistory;
            }

            set
            {
                _LoadMoreDocumentHistory = value;
                this.RaisePropertyChanged(() => LoadMoreDocumentHistory);
            }
        }

        /// <summary>
        /// LoadData is not awaited, so the constructor returns before the count and first page
        /// arrive.
        /// </summary>
        public DocumentHistoryViewModel(int documentId)
        {
            DocumentId = documentId;
            LoadData();
        }

        /// <summary>
        /// Load document history data
        /// </summary>
        private async void LoadData()
        {
            IsBusy = true;

            // The total is fetched only while it is zero; a refresh resets it, and offline it
            // stays zero and is retried on the next load.
            if (DocumentHistoryCount == 0)
                await GetDocumentHistoryCount();

            // Every load online deletes all cached history rows, not only this document's, so
            // paging always restarts from an empty cache. Offline the cache is kept.
            var alreadyExistsOfflineDocumentHistory = _documentHistoryRepository.GetAll();
            if (CrossConnectivity.Current.IsConnected)
                await DeleteAllDocumentHistory(alreadyExistsOfflineDocumentHistory);
            await BindHistoryList();
            IsBusy = false;
        }

        /// <summary>
        /// Bind document history list
        /// </summary>
        private async Task BindHistoryList()
        {
            try
            {
                //clear document history list
                populateInfoMax = populateInfoMax + 1;
                // The list is replaced with an empty collection up front and refilled only by
                // InsertDocumentHistoryToOffline. It stays empty when offline, when the fetch
                // returns null, or when nothing remains to page.
                LstDocHistory = new ObservableCollection<SR_Document_History_Entity>();

                IsBusy = true;
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (DocumentHistoryRealcount < DocumentHistoryCount)
                    {
                        // Get existing offline documents
                        var alreadyExistsOfflineDocumentHistory = _documentHistoryRepository.searchFor(dh => dh.SR_Document_Id == DocumentId);

                        // With DocumentHistoryRealcount at 10, the call passes 10 and 20 as the
                        // range bounds.
                        var result = await DocumentServiceManager.GetDocumentHistory(DocumentId, DocumentHistoryRealcount, DocumentHistoryRealcount + 10); // 10 is a number of records per page for now

                        if (result != null)
                        {
                            // The offset becomes the number of stored rows for this document, not
                            // offset plus 10, so rows skipped as already stored are not counted
                            // twice. An empty cache and a page of 10 gives 10.
                            DocumentHistoryRealcount = await InsertDocumentHistoryToOffline(result, alreadyExistsOfflineDocumentHistory);
                        }

                        LoadMoreDocumentHistory = string.Format(AppResources.LoadMoreDocumentHistory, DocumentHistoryRealcount, DocumentHistoryCount);
                        alreadyExistsOfflineDocumentHistory = null;
                    }

                    //Hide load more when total records equal total count
                    if (DocumentHistoryRealcount == DocumentHistoryCount)
                    {
                        // With a total of 25, the offset goes 10, 20, then 25 after three pages,
                        // and the button hides. A zero total with nothing loaded also hides it.
                        DisplayLoadMore = false;
                        LoadMoreDocumentHistory = "";
                    }
                    else
                    {
                        // Any mismatch shows the button, including a stored count above the total.
                        DisplayLoadMore = true;
                    }
                }
                else
                {
                    // Busy is cleared before the alert so the indicator does not stay up while the
                    // dialog waits.
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                }

                IsBusy = false;
            }
            catch (Exception m)
            {
                // Any exception from the service or the store is swallowed here, and only the busy
                // flag is reset.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Refresh list view
        /// </summary>
        public Command ListRefreshCommand
        {
            get
            {
                // A new Command is built on every get.
                return new Command(() =>
                {
                    IsRefreshing = true;
                    // Resets the paging offset and the total so the reload starts from the first
                    // page of the current total.
                    DocumentHistoryRealcount = 0;
                    DocumentHistoryCount = 0;
                    // LoadData is async void and not awaited. IsRefreshing goes back to false once
                    // LoadData reaches its first incomplete await, not when the reload finishes.
                    LoadData();
                    IsRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Load more command
        /// </summary>
        public ICommand TapLoadMoreCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Fetches the page starting at DocumentHistoryRealcount and adds it to the
                    // stored rows. Unlike LoadData, it does not clear the cache.
                    IsBusy = true;
                    await BindHistoryList();
                    IsBusy = false;
                });
            }
        }

        private async Task<int> GetDocumentHistoryCount()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                int count = 0;
                // A null or non-numeric reply leaves count at 0, which marks the view as having no
                // data.
                int.TryParse(await DocumentServiceManager.GetDocumentHistoryCount(DocumentId), out count);
                DocumentHistoryCount = count;
                //empty data set
                if (DocumentHistoryCount == 0)
                {
                    IsNoData = true;
                }
                else
                {
                    IsNoData = false;
                }
            }
            else
            {
                // Offline, IsNoData is left as it was.
                DocumentHistoryCount = 0;
            }
            return DocumentHistoryCount;
        }

        /// <summary>
        /// Delete all offline document history
        /// </summary>
        private async Task<int> DeleteAllDocumentHistory(List<SR_Document_History_Entity> alreadyExistsOfflineDocumentHistory)
        {
            return await _documentHistoryRepository.deleteAllDataAsync(alreadyExistsOfflineDocumentHistory);
        }

        /// <summary>
        /// Insert document history into local database
        /// </summary>
        private async Task<int> InsertDocumentHistoryToOffline(List<SR_Document_History_Entity> DocumentHistoryFromAPI, List<SR_Document_History_Entity> alreadyExistsOfflineDocumentHistory)
        {
            // Sets IsNoData from this page alone, so an empty later page marks the view as having
            // no data even when earlier pages are stored.
            ValidateDocumentHistoryList(DocumentHistoryFromAPI);

            //loop every documents in API
            foreach (var documentHistory in DocumentHistoryFromAPI)
            {
                // Check existing document history in local database
                SR_Document_History_Entity existsDocumentHistory = null;
                if (alreadyExistsOfflineDocumentHistory != null)
                    existsDocumentHistory = alreadyExistsOfflineDocumentHistory.Where(ps => ps.SR_Document_Version_Id == documentHistory.SR_Document_Version_Id && ps.Action == documentHistory.Action).FirstOrDefault();

                // Insert into DB if the history is not exist in the DB
                if (existsDocumentHistory == null)
                {
                    // The document id is set so the search below, which filters on it, finds the
                    // new row.
                    documentHistory.SR_Document_Id = DocumentId;
                    await _documentHistoryRepository.insertDataAsync(documentHistory);
                }
            }

            // Get document history from local DB && sort
            _lstDocHistory = _documentHistoryRepository.searchFor(dh => dh.SR_Document_Id == DocumentId).OrderByDescending(ps => ps.SR_Document_Version_Id).ToObservableCollection();

            // Assigning through the property raises the change notification that the field
            // assignment above does not.
            LstDocHistory = _lstDocHistory;

            // Hide/Show load more button depend on document history row count
            if (DocumentHistoryRealcount == DocumentHistoryCount)
            {
                // DocumentHistoryRealcount still holds the previous offset here, because the
                // caller assigns the return value afterwards. BindHistoryList repeats this check
                // with the new value.
                DisplayLoadMore = false;
                LoadMoreDocumentHistory = "";
            }

            // Returns this document's stored row count, which becomes the next offset.
            return _lstDocHistory.Count;
        }

        /// <summary>
        /// Validate empty result
        /// </summary>
        private void ValidateDocumentHistoryList(List<SR_Document_History_Entity> documentHistory)
        {
            //empty data set
            if (documentHistory == null || documentHistory.Count == 0)
            {
                IsNoData = true;
                return;
            }

            IsNoData = false;
        }

        /// <summary>
        /// Document history list item tap command
        /// </summary>
        public Command ItemClick
        {
            get
            {
                return new Command(item =>
                {
                    // Taps that arrive while the lock is held are ignored.
                    if (this.AcquireTapLock())
                    {
                        if (item == null)
                        {
                            this.ReleaseTapLock();
                            return;
                        }

                        // Both branches release the lock so the next tap can acquire it.
                        item = null;
                        this.ReleaseTapLock();
                    }
                });
            }
        }
    }
}
