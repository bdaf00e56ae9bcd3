/*
 * Lists the document placeholders for one work order, project or other item and lets the user act
 * on each one through an action sheet. The constructor stores the item identifiers, then either
 * loads the list from DocumentServiceManager or marks it empty. It also subscribes to
 * "UploadDocumentRefresh" messages so the list reloads after an upload. A tap goes through
 * ItemClickCommand, which builds the labels with DocumentOptions, shows them, and looks up the
 * chosen label in a dictionary of handlers for navigation, opening links, downloading or sending
 * to the subcontractor. Commands that start work call AcquireTapLock first and skip the tap when
 * it returns false, releasing the lock afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using BelvaRo.Base;
using System.Threading.Tasks;
using BelvaRo.MvvM.Models.Document;
using BelvaRo.MvvM.Views.Document;
using BelvaRo.MvvM.Views;

using Plugin.Connectivity;
using BelvaRo.Helpers;
using BelvaRo.ServiceManager;
using BelvaRo.Resx;
using BelvaRo.Extensions;
using BelvaRo.DependencyServices.FileBrowser;
using BelvaRo.DependencyServices.Notification;
using BelvaRo.DependencyServices.Download;
using BelvaRo.OfflineManager;
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.Enums;
using System.Linq.Expressions;

namespace BelvaRo.MvvM.ViewModels.Document
{
    /// <summary>
    /// Implements ITapLockMixin through the explicit TapLockMixinVars property at the end of the
    /// class; the commands call AcquireTapLock and ReleaseTapLock on this instance.
    /// </summary>
    public class DocumentPlaceholderViewModel : BaseViewModel, ITapLockMixin
    {
        #region Bool Fields

        bool _isRefreshing;

        #endregion

        #region Button Click handling

        public int PwoId { get; set; }
        public int MasterMissionId { get; set; }
        public int SiteId { get; set; }
        /// <summary>
        /// Compared against "Wo" and "Project" to choose the type id sent to the service, and
        /// against "Wo" to decide whether the ad hoc button, Send to subco and Edit are offered.
        /// </summary>
        public string Type { get; set; }
        public string PWO_Ref { get; set; }

        private List<DocumentPlaceholderModel> _DocumentsPlaceholder { get; set; }
        /// <summary>
        /// populateDocuments replaces the whole list rather than changing it in place, so raising
        /// the change here is what makes the bound list show the new items.
        /// </summary>
        public List<DocumentPlaceholderModel> DocumentsPlaceholder
        {
            get { return _DocumentsPlaceholder; }
            set
            {
                _DocumentsPlaceholder = value;
                RaisePropertyChanged(() => DocumentsPlaceholder);
            }
        }

        /// <summary>
        /// True only when Type is "Wo"; set in the constructor and again on each refresh.
        /// </summary>
        bool _IsAddHocVisible;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);

            }
        }
        public bool IsAddHocVisible
        {
            get { return _IsAddHocVisible; }
            set
            {
                _IsAddHocVisible = value;
                RaisePropertyChanged(() => IsAddHocVisible);

            }
        }
        private bool _isNoData { get; set; }
        /// <summary>
        /// Set true when the constructor gets a document count of zero or less, or when a load
        /// returns an empty list; each load resets it to false first.
        /// </summary>
        public bool IsNoData
        {
            get
            {
                return _isNoData;
            }
            set
            {
                _isNoData = value;
                RaisePropertyChanged(() => IsNoData);
            }
        }

        /// <summary>
        /// The getter builds a new Command on every read and pushes onto App.Master.Detail's
        /// navigation stack, while AddHocCommand pushes the same page onto this view model's
        /// Navigation.
        /// </summary>
        public Command RedirctToAddDocument
        {
            get
            {
                return new Command(() => NavigateToAddDocumentAsync());
            }
        }

        /// <summary>
        /// populateDocuments is async void, so it returns at its first await. IsRefreshing is
        /// therefore set back to false before the load completes, and while the service call runs
        /// the busy state comes from IsBusy inside populateDocuments.
        /// </summary>
        public Command ListRefreshCommand
        {
            get
            {
                return new Command(() =>
                    {
                        IsRefreshing = true;
                        populateDocuments();
                        IsAddHocVisible = (Type == "Wo"); 
                        IsRefreshing = false;

                    });
            }
        }
        public Command ItemClickCommand
        {
            get
            {
                return new Command(async (item) =>
                    {
                        if (this.AcquireTapLock())
                        {
                            // The command parameter is the tapped row's model, cast with as.
                            var DocumentSelected = item as DocumentPlaceholderModel;
                            var Options = DocumentOptions(
                                DocumentSelected.Enable,
                                DocumentSelected.SR_Document_Approval_Status_Id,
                                DocumentSelected.Is_Submitted_By_Subco,
                                DocumentSelected.Is_Link,
                                DocumentSelected.version,
                                DocumentSelected.ACK_Date,
                                DocumentSelected.SR_Document_Version_ID,
                                DocumentSelected.Group_Id
                                );

                            // The result is the label of the tapped button. The Cancel label has
                            // no entry in the dictionary below, so nothing runs for it.
                            var Operation = await Application.Current.MainPage.DisplayActionSheet(
                                AppResources.DocumentOperations,
                                AppResources.Cancel,
                                null,
                                Options);

                            if (Operation != null)
                            {
                                // Keys are the same AppResources strings that DocumentOptions
                                // adds, so each offered label finds its handler. The handlers are
                                // fire-and-forget, including the async History lambda converted to
                                // Action, so they return at their first await.
                                var ActionsByOption = new Dictionary<string, Action>{
                                    { AppResources.OpenLink, () => { OpenLinkAsync(DocumentSelected.Document_Path, DocumentSelected.SR_Document_Version_ID); }},
                                    { AppResources.SendDocumentToSubco, () => { SendToSubcoAsync(DocumentSelected); }},
                                    { AppResources.Info , () =>{ NavigateToInfoAsync(DocumentSelected.SR_Document_Id);}},
                                    { AppResources.Upload , () =>{ NavigateToUploadDocumentAsync(DocumentSelected);}},
                                    { AppResources.Document_History, async () =>{ await NavigateToDocumentHistory(DocumentSelected.SR_Document_Id);}},
                                    { AppResources.Download, () => DownloadAsync(DocumentSelected) },
                                    { AppResources.Document_Edit, () => { EditAsync(DocumentSelected); }}


                                };
                                Action methodToInvoke;
                                if (ActionsByOption.TryGetValue(Operation, out methodToInvoke))
                                {
                                    methodToInvoke();
                                }
                            }

                            // Because the handlers are not awaited, the lock is released as soon
                            // as the chosen handler reaches its first await, not when its page
                            // push or download finishes.
                            this.ReleaseTapLock();
                        }
                    });
            }
        }

        public Command AddHocCommand
        {
            get
            {
                return new Command(async () =>
                    {
                        if (this.AcquireTapLock())
                        {
                            // The lock is held until the push of the ad hoc page completes.
                            await Navigation.PushAsync(new AddMiscellaneous(PwoId, PWO_Ref));
                            this.ReleaseTapLock();
                        }
                    });
            }
        }


        private async void NavigateToAddDocumentAsync()
        {
            if (this.AcquireTapLock())
            {
                await App.Master.Detail.Navigation.PushAsync(new AddMiscellaneous(PwoId, PWO_Ref));
                this.ReleaseTapLock();
            }
        }

        #endregion

        #region Button Click methods

        /// <summary>
        /// Maps Type to the item type id: "Wo" gives 3, "Project" gives 1, and anything else, null
        /// included, gives 2. That id and the fixed 58 and 1 are passed with the stored
        /// identifiers. When offline, only an alert is shown, the previous list stays, and IsNoData
        /// stays false.
        /// </summary>
        async void populateDocuments()
        {
            IsNoData = false;
            if (!CrossConnectivity.Current.IsConnected)
            {

                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);

            }
            else
            {
                this.IsBusy = true;
                int TypeItemID = Type == "Wo" ? 3 :
                                 Type == "Project" ? 1 :
                                 2;
                DocumentsPlaceholder = await DocumentServiceManager.GetWoDocuments(PwoId, MasterMissionId, SiteId, TypeItemID, 58, 1);
                if (DocumentsPlaceholder.Count == 0)
                {
                    IsNoData = true;
                }

                this.IsBusy = false;
            }

        }

        /// <summary>
        /// Passes the selected document's identifiers, size and name on to DownLoadDocument.
        /// </summary>
        void DownloadAsync(DocumentPlaceholderModel DocumentSelected)
        {
            DownLoadDocument(DocumentSelected.SR_Document_Version_ID, DocumentSelected.SR_Document_Id, DocumentSelected.version, DocumentSelected.FileSize, DocumentSelected.Document_Name);
        }
        async void EditAsync(DocumentPlaceholderModel DocumentSelected)
        {
            await Navigation.PushAsync(new EditDocument(DocumentSelected));
        }
        /// <summary>
        /// Returns a Task so the History handler can await the push; the value 1 is not read by the
        /// caller.
        /// </summary>
        async Task<int> NavigateToDocumentHistory(int SR_Document_Id)
        {
            await Navigation.PushAsync(new DocumentHistory(SR_Document_Id));
            return 1;
        }
        async void NavigateToUploadDocumentAsync(DocumentPlaceholderModel DocumentSelected)
        {

            // DocumentUpload gets the page's ids, Type and PWO_Ref together with the selected
            // document's definition id, document id, version and model Id.
            await Navigation.PushAsync(new DocumentUpload(PwoId, PWO_Ref, DocumentSelected.SR_Doc_Def_Id,
                                                                          DocumentSelected.SR_Document_Id,
                                                                          DocumentSelected.version, Type, MasterMissionId, SiteId, DocumentSelected.Id));
        }
        async void NavigateToInfoAsync(int sR_Document_Id)
        {

            await Navigation.PushAsync(new DocumentInfoList(sR_Document_Id));
        }

        /// <summary>
        /// When offline this returns without an alert. Online, it copies the document's numeric
        /// fields into the DTO as strings. CurrentLoginBranch and CountryId are int.Parse'd, so a
        /// non-numeric value throws FormatException.
        /// </summary>
        async void SendToSubcoAsync(DocumentPlaceholderModel DocumentSelected)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                SendDocumentToSubcoDTO docDTO = new SendDocumentToSubcoDTO()
                {
                    BranchId = int.Parse(Authentication.CurrentUser.CurrentLoginBranch),
                    CountryId = int.Parse(Authentication.CurrentUser.CountryId),
                    DocumentId = DocumentSelected.SR_Document_Id.ToString(),
                    Document_Edition = DocumentSelected.Edition.ToString(),
                    Document_Name = DocumentSelected.Document_Name,
                    Document_Path = DocumentSelected.Document_Path,
                    Document_Ref = DocumentSelected.SR_Document_Ref,
                    Document_Version = DocumentSelected.version.ToString(),
                    IsLink = DocumentSelected.Is_Link,
                    WOID = DocumentSelected.PWO_ID.ToString(),
                    loginId = Authentication.CurrentUser.UserId.ToString()
                };
                // The DTO argument selects the Task<bool> overload below, not this method.
                await SendToSubcoAsync(docDTO);
            }

        }
        /// <summary>
        /// Needs both an absolute, well-formed URI and a non-zero version id. A relative path such
        /// as "docs/a.pdf" gets the InvalidYUL alert instead. When online, DownloadDocument is
        /// awaited with the version id before the link opens; offline, the link still opens without
        /// that call.
        /// </summary>
        async void OpenLinkAsync(string Path, int SR_Document_Version_ID)
        {
            if (Uri.IsWellFormedUriString(Path, UriKind.Absolute) && SR_Document_Version_ID != 0)
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    await DocumentServiceManager.DownloadDocument(SR_Document_Version_ID);
                }
                Device.OpenUri(new Uri(Path));
            }
            else
            {

                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.InvalidYUL, AppResources.OK);
            }

        }
        /// <summary>
        /// The connectivity check comes before the local lookup, so a file that was already
        /// downloaded can't be opened while offline.
        /// </summary>
        async void DownLoadDocument(int SR_Document_Version_ID, int SR_Document_Id, int version, double FileSize, string Document_Name)
        {
            try
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                }
                else
                {

                    // A cached row must match all four of version, document id, version id and
                    // name; only the first match is used.
                    DocumentDwonloadTable document = new DocumentDwonloadTableRepository()
                        .searchFor(st => st.version == version && st.SR_Document_Id == SR_Document_Id && st.SR_Document_Version_ID == SR_Document_Version_ID && st.Document_Name == Document_Name).FirstOrDefault();
                    // A match with a stored FilePath is opened directly, with no confirmation and
                    // no new download.
                    if (document != null && document.FilePath != null)
                    {
                        FileBrowserBase.Openfile(document.FilePath);

                    }
                    else
                    {
                        // Busy is cleared while the confirmation is shown and set again only if
                        // the user accepts.
                        IsBusy = false;
                        string SizeString = ByteFormatter.FormatBytes(FileSize);
                        // The prompt reads DownloadAlertMsg, then the name, then " ( ", the size
                        // from ByteFormatter and ") ?". Yes returns true, and Cancel returns false
                        // and skips the download.
                        if (await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.DownloadAlertMsg + Document_Name + " ( " + SizeString + ") ?", AppResources.Yes, AppResources.Cancel))
                        {
                            IsBusy = true;
                            Random random = new Random();
                            // Next(1000) gives a number from 0 to 999. The same number is used for
                            // the local notification and as NotifyNum in the download info.
                            var notificationID = random.Next(1000);
                            DependencyService.Get<INotification>().LocalNotification(AppResources.downloading, Document_Name, notificationID, true);
                            var infoObj = new DocumentDownloadInfo()
                            {
                                Document_Name = Document_Name,
                                PWO_Ref = PWO_Ref,
                                NotifyNum = notificationID,
                                FileSize = FileSize,
                                SR_Document_Id = SR_Document_Id,
                                SR_Document_Version_ID = SR_Document_Version_ID,
                                version = version

                            };
                            DependencyService.Get<IDownload>().DownloadFile(infoObj);
                        }
                    }
                }
                // Runs on every path that doesn't throw, including the offline alert, the cached
                // open and a declined download.
                App.HideLoading();

            }
            catch (Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// The service result is turned into text and int.Parse'd. A result of 1 shows
        /// DocumentSent, while 0 or a negative shows DocumentNotSent, and non-numeric text throws.
        /// The method returns true whichever alert was shown.
        /// </summary>
        async Task<bool> SendToSubcoAsync(SendDocumentToSubcoDTO docDTO)
        {
            this.IsBusy = true;
            var sendResult = await DocumentServiceManager.SendToSubco(docDTO);
            this.IsBusy = false;
            if (int.Parse(sendResult.ToString()) > 0)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.DocumentSent, AppResources.OK);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.DocumentNotSent, AppResources.OK);
            }

            return true;
        }

        #endregion

        public DocumentPlaceholderViewModel(int pwoId, int masterMissionId, int siteId, string type,string pWO_Ref,int countOfDocs)
        {
            Type = type;
            PwoId = pwoId;
            MasterMissionId = masterMissionId;
            SiteId = siteId;
            PWO_Ref = pWO_Ref;
            if (countOfDocs > 0)
            {
                // Called only when the caller reports at least one document. A count of zero or
                // less shows the empty state without calling the service.
                populateDocuments();

            }
            else
            {
                IsNoData = true;
            }
            IsAddHocVisible = (Type == "Wo"); 
            // The subscriber key is the string "UploadVersionRefresh", not this instance. Any
            // "UploadDocumentRefresh" message with a string sender and a string argument reloads
            // the list, and the argument is ignored.
            MessagingCenter.Subscribe<string, string>("UploadVersionRefresh", "UploadDocumentRefresh", (DocumentSender, _Result) =>
            {
                populateDocuments();
            });
        }

        /// <summary>
        /// Builds the action sheet entries for one document; values arrive as object because they
        /// are only compared through their string or boolean forms. Info is always first and
        /// Document_History always last. Upload needs Enable to be neither "0" nor "false" (any
        /// case) and an approval status other than 5. Download needs a non-link with a version
        /// other than "0", and only "Wo" also gets SendDocumentToSubco; a link with a non-zero
        /// version gets OpenLink instead; "Wo" also gets Edit. Example: Enable=1, status 2,
        /// isLink=false, Version=3, Type "Wo" gives Info, Upload, Download, SendDocumentToSubco,
        /// Edit, Document_History.
        /// </summary>
        public string[] DocumentOptions(
            object Enable, 
            object SrDocApprovalStatusId, 
            object Is_Submitted_By_Subco, 
            object isLink, 
            object Version, 
            object ACK_Date,
            object SR_Document_Version_ID,
            object group_id
            )
        {
            List<string> Ops = new List<string>();

            Ops.Add(AppResources.Info);
            // Convert.ToString gives "1" for int 1 and "True" for bool true; a null Enable gives
            // an empty string, which passes both tests and counts as enabled.
            var enableSts = Convert.ToString(Enable) != "0" && Convert.ToString(Enable).ToLower() !="false";
            // Compared as strings, so an int 5 and a string "5" both match Released. A null status
            // throws here, unlike the Convert calls around it.
            var docSts = SrDocApprovalStatusId.ToString() != ((int)Document_status.Released).ToString();
            if (enableSts && docSts )
            {
                Ops.Add(AppResources.Upload);
            }

            // Convert.ToBoolean reads a null isLink as false and parses strings such as "True". A
            // null Version becomes an empty string, which differs from "0" and passes.
            if (!Convert.ToBoolean(isLink) && Convert.ToString(Version).ToLower() != "0")
            {
                Ops.Add(AppResources.Download);
                if (Type == "Wo")
                {
                    Ops.Add(AppResources.SendDocumentToSubco);
                }
            }
            // Uses the same version test as the branch above with isLink inverted, so a document
            // gets either Download or OpenLink, never both.
            if (Convert.ToBoolean(isLink) && Convert.ToString(Version).ToLower() != "0")
            {
                Ops.Add(AppResources.OpenLink);
            }
            // Edit offers the categories of the work order's ad hoc documents, so only "Wo" gets
            // it.
            if (Type == "Wo")
            {
                Ops.Add(AppResources.Document_Edit);
            }
            Ops.Add(AppResources.Document_History);
            return Ops.ToArray();
        }
        /// <summary>
        /// Storage for the interface's state, reachable only through an ITapLockMixin reference.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

    }
}
