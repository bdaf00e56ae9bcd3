/*
 * Loads and shows the list of information entries for one document. The constructor stores the
 * document id, subscribes to a "RefreshDocumentVersion" message and queues a first load on the
 * main thread. That message and the pull-to-refresh command call the same loader, which checks
 * connectivity, fetches the list through DocumentServiceManager and sets IsNoData from the result.
 * Tapping an entry pushes a detail page for that entry. A tap lock drops further taps while that
 * push is still awaited.
 */
namespace BelvaRo.MvvM.ViewModels.Document
{
    #region Directives

    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using BelvaRo.Base;
    using BelvaRo.Extensions;
    using BelvaRo.MvvM.Models.Document;
    using BelvaRo.Resx;
    using BelvaRo.ServiceManager;
    using Plugin.Connectivity;
    using Xamarin.Forms;
    #endregion
    public class DocumentInfoListViewModel : BaseViewModel, ITapLockMixin
    {
        #region TapLockMixin Implementation
        /// <summary>
        /// Holds the state for the tap lock used in ItemClickCommand. Because it is an explicit
        /// interface implementation, it is reachable only through ITapLockMixin and not as a public
        /// member of the view model.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        #endregion

        #region Variabes
        private bool _isRefreshing;
        #endregion

        #region Properties
        public int DocumentId { get; set; }
        private List<DocumentInfo> _DocumentInfoList;
        /// <summary>
        /// The list is replaced as a whole on each load rather than edited in place. A
        /// List&lt;T&gt; raises no change events of its own, so this setter's notification is what
        /// tells bound views that new data has arrived.
        /// </summary>
        public List<DocumentInfo> DocumentInfo_List
        {
            get { return _DocumentInfoList; }
            set
            {
                _DocumentInfoList = value;
                this.RaisePropertyChanged(() => this.DocumentInfo_List);
            }
        }
        private bool _isNoData;
        public bool IsNoData
        {
            get { return _isNoData; }
            set
            {
                _isNoData = value;
                this.RaisePropertyChanged(() => this.IsNoData);
            }
        }
        private string _fileName;
        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                this.RaisePropertyChanged(() => this.FileName);
            }
        }
        private int _version;
        public int Version
        {
            get { return _version; }
            set
            {
                _version = value;
                this.RaisePropertyChanged(() => this.Version);
            }
        }
        private string _documentLink;
        public string DocumentLink
        {
            get { return _documentLink; }
            set
            {
                _documentLink = value;
                this.RaisePropertyChanged(() => this.DocumentLink);
            }
        }
        private int _edition;
        public int Edition
        {
            get { return _edition; }
            set
            {
                _edition = value;
                this.RaisePropertyChanged(() => this.Edition);
            }
        }
        private string _uploadBy;
        public string UploadBy
        {
            get { return _uploadBy; }
            set
            {
                _uploadBy = value;
                this.RaisePropertyChanged(() => this.UploadBy);
            }
        }
        private DateTime _uploadDate;
        public DateTime UploadDate
        {
            get { return _uploadDate; }
            set
            {
                _uploadDate = value;
                this.RaisePropertyChanged(() => this.UploadDate);
            }
        }
        private string _sendBy;
        public string SendBy
        {
            get { return _sendBy; }
            set
            {
                _sendBy = value;
                this.RaisePropertyChanged(() => this.SendBy);
            }
        }
        private string _sendTo;
        public string SendTo
        {
            get { return _sendTo; }
            set
            {
                _sendTo = value;
                this.RaisePropertyChanged(() => this.SendTo);
            }
        }
        private DateTime? _sendDate;
        public DateTime? SendDate
        {
            get { return _sendDate; }
            set
            {
                _sendDate = value;
                this.RaisePropertyChanged(() => this.SendDate);
            }
        }
        /// <summary>
        /// Only ListRefreshCommand sets this to true. The initial load and reloads triggered by the
        /// message leave it false.
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                this.RaisePropertyChanged(() => this.IsRefreshing);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each read returns a new Command. IsRefreshing is reset after the load returns, including
        /// when there is no connection and only an alert was shown.
        /// </summary>
        public Command ListRefreshCommand
        {
            get
            {
                return new Command(async () =>
                {

                    this.IsRefreshing = true;
                    await this.GetDocumentInfoAsync();
                    this.IsRefreshing = false;

                });
            }
        }

        public Command ItemClickCommand
        {
            get
            {
                // The parameter is cast with as, so an item that is not a DocumentInfo reaches the
                // page constructor as null.
                return new Command(async (object item) =>
                {
                    // This returns false while an earlier push is still awaited, so a second tap
                    // is dropped. The lock is released only once PushAsync has completed.
                    if (this.AcquireTapLock())
                    {
                        var selectItem = item as DocumentInfo;
                        await Navigation.PushAsync(new Views.Document.DocumentInfo(selectItem));
                        this.ReleaseTapLock();
                    }
                });
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The method always returns true, and callers here ignore the result. With no connection
        /// it only shows an alert, leaving the current list and IsNoData unchanged.
        /// </summary>
        private async Task<bool> GetDocumentInfoAsync()
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
            }
            else
            {
                // IsBusy stays true only while the service call is awaited.
                this.IsBusy = true;
                this.DocumentInfo_List = await DocumentServiceManager.GetDocumentInfo(this.DocumentId, 58, 0, 20);

                // A failed request (already reported) gives null, shown as no data.
                if (this.DocumentInfo_List != null && this.DocumentInfo_List.Count > 0)
                {
                    this.IsNoData = false;
                }
                else
                {
                    // Both a null result and an empty list set this to true. For example, Count 0
                    // gives true, while a list of 3 entries takes the branch above and gives
                    // false.
                    this.IsNoData = true;
                }
                this.IsBusy = false;
            }
            return true;
        }

        #endregion

        #region Constructor

        public DocumentInfoListViewModel(int documentId)
        {
            this.DocumentId = documentId;

            // The subscriber key is the literal "DocInfoList". Any "RefreshDocumentVersion"
            // message sent with a string sender and a string argument reloads this view model's
            // list; the argument itself is ignored. The reload is posted to the main thread
            // because the message may be sent from another thread.
            MessagingCenter.Subscribe<string, string>(
                "DocInfoList",
                "RefreshDocumentVersion",
                (sender, result) => Device.BeginInvokeOnMainThread(async () => await this.GetDocumentInfoAsync()));
            
            // Starts the first load on the main thread after construction, so it doesn't wait on
            // the network; DocumentId must already be set above because the load reads it.
            Device.BeginInvokeOnMainThread(async () => await this.GetDocumentInfoAsync());
        }

        #endregion
    }
}
