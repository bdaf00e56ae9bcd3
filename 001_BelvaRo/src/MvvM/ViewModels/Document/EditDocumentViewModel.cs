using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Document;
using BelvaRo.MvvM.Views;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Document
{
    /// <summary>
    /// Edit document created
    /// </summary>
    public class EditDocumentViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// Returned property from DocumentsPage.cs
        /// </summary>
        DocumentPlaceholderModel _DocumentView;
        public DocumentPlaceholderModel DocumentView
        {
            get
            {
                return _DocumentView;
            }
            set
            {
                _DocumentView = value;
                RaisePropertyChanged(() => DocumentView);
            }
        }
        bool _isCheckboxVisible;
        public bool IsCheckboxVisible
        {
            get { return _isCheckboxVisible; }
            set
            {
                _isCheckboxVisible = value;
                RaisePropertyChanged(() => IsCheckboxVisible);
            }
        }

        /// <summary>
        /// Set document category for picker
        /// </summary>
        List<DocumentCategory> _DocumentCategoryPicker;
        public List<DocumentCategory> DocumentCategoryPicker
        {
            get { return _DocumentCategoryPicker; }
            set
            {
                _DocumentCategoryPicker = value;
                RaisePropertyChanged(() => DocumentCategoryPicker);
            }
        }

        /// <summary>
        /// Set document category for picker, while set edit document
        /// </summary>
        DocumentCategory _DocumentCategoryPickerSelected;
        public DocumentCategory DocumentCategoryPickerSelected
        {
            get { return _DocumentCategoryPickerSelected; }
            set
            {
                _DocumentCategoryPickerSelected = value;
                RaisePropertyChanged(() => DocumentCategoryPickerSelected);
            }
        }
        #endregion

        #region Command
        public Command EditDocumentClicked
        {
            get
            {
                return new Command(async () =>
                {
                    await EditDocumentEvent();
                });
            }
        }
        #endregion

        #region ViewModel
        public EditDocumentViewModel(DocumentPlaceholderModel DocumentSelected)
        {
            // The document is stored before the pickers are bound, because the edit request later
            // reads its SR_Document_Id.
            this.DocumentView = DocumentSelected;
            BindingDataPickers(DocumentSelected);
            SetSelectedDocumentAttr(DocumentSelected);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Binding First Data Dropdownlist Only
        /// </summary>
        async void BindingDataPickers(DocumentPlaceholderModel DocumentSelected)
        {
            // Categories load only while online; offline the picker stays empty and the user is
            // told there is no connection.
            if (CrossConnectivity.Current.IsConnected)
            {
                //IF User is Online
                IsBusy = true;
                // The category list comes from the doc type id of the first ad hoc info entry for
                // the user's country; with no entry there is no list.
                var AdHocInfo = (await DocumentServiceManager.GetAdHocInfo(Int32.Parse(Authentication.CurrentUser.CountryId)))?.FirstOrDefault();
                List<DocumentCategory> DocumentCategoryList = AdHocInfo == null ? null : await DocumentServiceManager.GetDocumentCategory(AdHocInfo.SR_Doc_Type_Id.ToString());
                if (DocumentCategoryList != null)
                {
                    if (DocumentCategoryList.Count > 0)
                    {
                        DocumentCategoryPicker = DocumentCategoryList;
                        // The constructor's call to SetSelectedDocumentAttr runs before the
                        // categories arrive and returns early, so the selection is applied again
                        // once the picker list is filled.
                        SetSelectedDocumentAttr(DocumentSelected);
                    }

                }
                IsBusy = false;
            }
            else
            {
                //IF User is Offline
                await (App.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK));
            }
        }

        /// <summary>
        /// Find the picker category matching the selected document
        /// </summary>
        /// <param name="DocumentSelected"></param>
        async void SetSelectedDocumentAttr(DocumentPlaceholderModel DocumentSelected)
        {
            // Returns early until the categories have loaded.
            if (DocumentCategoryPicker == null)
                return;
            // Matches by category name, not id; when no name matches, the selection becomes null
            // and EditDocumentEvent reports that nothing was changed.
            DocumentCategoryPickerSelected= DocumentCategoryPicker.Where(s => s.SR_Doc_Category_Name == DocumentSelected.SR_Doc_Category_Name).FirstOrDefault();
        }

        async Task<Int32> EditDocumentEvent()
        {
            // With no category selected there is nothing to save.
            if (DocumentCategoryPickerSelected == null)
            {
                await (App.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoChanges, AppResources.OK));
                return 0;
            }
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;
                //If Connected
                
                var resultStatus = await DocumentServiceManager.EditDocument(DocumentView.SR_Document_Id.ToString(), DocumentCategoryPickerSelected.SR_Doc_Category_Id.ToString(), IsCheckboxVisible.ToString());

               
                IsBusy = false;
                // A status of "1" is shown as no changes, and any other value, including 0 or -1,
                // is shown as success.
                if (resultStatus != "1")
                {
                    //Result has 0 or -1 or anything else
                    // 1 only Exist

                    await (App.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.Success, AppResources.OK));
                }
                else
                {
                    await (App.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoChanges, AppResources.OK));
                }
            }
            else
            {
                await (App.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK));
            }
            // Always returns 0, whatever the outcome; callers learn the result only from the alert
            // shown.
            return 0;
        }
        #endregion
    }
}
