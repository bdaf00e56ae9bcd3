/*
 * Uploads a new version of an existing document. The constructor keeps the document's ids, version
 * and a numeric scope. The UploadDocument command subscribes to a one-shot "FileSelected" message
 * and then opens the platform file chooser. When a path arrives, the file is read into bytes and
 * sent with the edition and description through the IUpload service. After a confirmation alert,
 * the document list is told to refresh and the page is popped.
 */
using System;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using BelvaRo.Base;
using BelvaRo.Helpers;
using BelvaRo.Resx;
using Acr.UserDialogs;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Views;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using BelvaRo.MvvM.Models.Document;
using BelvaRo.MvvM.Views.Document;
using BelvaRo.Authentication;
using BelvaRo.DependencyServices.FileBrowser;
using BelvaRo.DependencyServices.ReadFile;
using BelvaRo.DependencyServices.Upload;

namespace BelvaRo.MvvM.ViewModels.Document
{
    public class UploadDocumentViewModel : BaseViewModel
    {
        #region Properties
        int PWO_ID;
        int SR_Doc_Def_Id;
        int SR_Document_Id;
        string _documentEdition { get; set; }
        public string DocumentEdition
        {
            get
            {
                return _documentEdition;
            }
            set
            {
                _documentEdition = value;
                // Raises IsVisible rather than DocumentEdition, so a binding on IsVisible re-reads
                // whether the new edition text parses as an integer on every edit.
                RaisePropertyChanged(() => IsVisible);
            }
        }
        string _documentDescription { get; set; }
        public string DocumentDescription
        {
            get
            {
                return _documentDescription;
            }
            set
            {
                _documentDescription = value;
            }
        }
        byte[] _fileBytes { get; set; }
        public byte[] FileBytes
        {
            get
            {
                return _fileBytes;
            }
            set
            {
                _fileBytes = value;
            }
        }

        /// <summary>
        /// The document's current version, passed unchanged to the upload service.
        /// </summary>
        int version;
        int Scope;

        bool _isFile { get; set; }
        public bool IsFile
        {
            get
            {
                return _isFile;
            }
            set
            {
                _isFile = value;
            }
        }


        #endregion

        #region Constructor
        public UploadDocumentViewModel()
        {
        }

        /// <summary>
        /// The document that gets a new version: its work order, definition and document ids, its
        /// current version, and the scope of the list it was chosen from ("Wo" 3, "Project" 1, any
        /// other 2, as that list reads it).
        /// </summary>
        public UploadDocumentViewModel(int pwoId, int srDocDefId, int srDocumentId, int version, string type)
        {
            PWO_ID = pwoId;
            SR_Doc_Def_Id = srDocDefId;
            SR_Document_Id = srDocumentId;
            this.version = version;
            Scope = type == "Wo" ? 3 : type == "Project" ? 1 : 2;
        }
        #endregion

        #region Command
        public Command UploadDocument
        {
            get
            {
                return new Command(() =>
                {
                    // The device's file chooser answers with "FileSelected"; only the answer to
                    // this tap is taken.
                    MessagingCenter.Unsubscribe<object, string>(this, "FileSelected");
                    // Subscribing before OpenFileDialog makes sure a quick reply from the chooser
                    // is not missed.
                    MessagingCenter.Subscribe<object, string>(this, "FileSelected", async (sender, path) =>
                    {
                        // Unsubscribing at once means a second "FileSelected" arriving during this
                        // upload starts nothing.
                        MessagingCenter.Unsubscribe<object, string>(this, "FileSelected");
                        IsBusy = true;
                        FileBytes = DependencyService.Get<ILoadFile>().LoadFile(path);
                        IsFile = true;
                        // Sends the bare file name from Path.GetFileName, for example "report.pdf"
                        // from a full path, alongside the full path and the bytes already read.
                        await DependencyService.Get<IUpload>().UploadFile(SR_Document_Id, SR_Doc_Def_Id, CurrentUser.UserId, version, DocumentEdition, DocumentDescription, PWO_ID, System.IO.Path.GetFileName(path), path, FileBytes, Scope);
                        IsBusy = false;
                        await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.DocumentUploaded, AppResources.OK);
                        // The document list reloads on this message, as it does after an add.
                        MessagingCenter.Send<string, string>("UploadVersionRefresh", "UploadDocumentRefresh", null);
                        // The page is popped only after the user dismisses the upload alert.
                        await Navigation.PopAsync();
                    });
                    FileBrowserBase.OpenFileDialog();
                });
            }
        }

        #endregion

        /// <summary>
        /// True only when DocumentEdition parses as a 32-bit integer: "3" gives true, while "3a",
        /// an empty string or null give false. The parsed number itself is not kept.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                int val = 0;
                return Int32.TryParse(DocumentEdition, out val);
            }
        }
    }
}
