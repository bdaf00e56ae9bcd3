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

namespace BelvaRo.MvvM.ViewModels.Document
{
    /// <summary>
    /// Holds the details of a document upload. Of its properties, only a change to DocumentEdition
    /// raises a notification, and that notification is for IsVisible.
    /// </summary>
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
                // This raises IsVisible, not DocumentEdition, because IsVisible is derived from
                // this value.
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

        int version;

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
        #endregion

        #region Command
        public Command UploadDocument
        {
            get
            {
                return new Command(() =>
                {
                });
            }
        }

        #endregion

        /// <summary>
        /// True only when the edition parses as an Int32. For example, "3" gives true, while "3.1",
        /// "" and null give false.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                int val = 0;
                bool res = Int32.TryParse(DocumentEdition, out val);
                return res;
            }
        }
    }
}
