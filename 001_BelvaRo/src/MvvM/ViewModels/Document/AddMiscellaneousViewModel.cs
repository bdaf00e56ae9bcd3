/*
 * Backs a form that adds a miscellaneous document to a work order. The constructor stores the work
 * order id and reference, then starts GetMiscellanousAsync without awaiting it. That method
 * fetches ad-hoc info for the current user's country, fills the type and category pickers from the
 * first matching row, and sets fixed owner and language lists. The AddDocument command turns the
 * current selections into an AdhocAdd request and sends it through DocumentServiceManager when the
 * device is online. The returned code picks the alert to show, and a refresh message is then sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BelvaRo.Authentication;
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Document;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;

using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Document
{
    public class AddMiscellaneousViewModel : BaseViewModel
    {
        List<PickerDictionary> _languages;

        List<PickerDictionary> _Types;

        public int PWOID { get; set; }

        public string PWO_Ref { get; set; }

        PickerDictionary _selectedType;

        List<PickerDictionary> _Categories;

        PickerDictionary _selectedCategory;
        string _documentName { get; set; }
        public string DocumentName
        {
            get { return _documentName; }
            set
            {
                _documentName = value;
                // IsVisible has no setter and is computed from DocumentName, so its change must be
                // raised here or a bound view would keep showing the old value.
                RaisePropertyChanged(() => DocumentName);
                RaisePropertyChanged(() => IsVisible);
            }
        }


        string _documentType { get; set; }
        public string DocumentType
        {
            get { return _documentType; }
            set
            {
                _documentType = value;
                RaisePropertyChanged(() => DocumentType);
            }

        }

        string _Scope { get; set; }
        public string Scope
        {
            get { return _Scope; }
            set
            {
                _Scope = value;
                RaisePropertyChanged(() => Scope);
            }
        }

        /// <summary>
        /// GetMiscellanousAsync sets this to true; in the add request it selects access group 153
        /// when true and 0 when false.
        /// </summary>
        bool _IsSubcoView { get; set; }
        public bool IsSubcoView
        {
            get { return _IsSubcoView; }
            set
            {
                _IsSubcoView = value;
                RaisePropertyChanged(() => IsSubcoView);
            }
        }

        public int DocumentTypeId { get; set; }

        string _documentCategory { get; set; }
        public string DocumentCategory
        {
            get { return _documentCategory; }
            set
            {
                _documentCategory = value;
                RaisePropertyChanged(() => DocumentCategory);
            }
        }

        public int DocumentCategoryId { get; set; }

        public List<PickerDictionary> Languages
        {
            get { return _languages; }
            set
            {
                _languages = value;
                RaisePropertyChanged(() => Languages);
            }
        }

        public List<PickerDictionary> Types
        {
            get { return _Types; }
            set
            {
                _Types = value;
                RaisePropertyChanged(() => Types);
            }
        }

        public PickerDictionary selectedType
        {
            get
            {
                return _selectedType;
            }
            set
            {
                _selectedType = value;
                RaisePropertyChanged(() => selectedType);
            }
        }


        public List<PickerDictionary> Categories
        {
            get { return _Categories; }
            set
            {
                _Categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        public PickerDictionary selectedCategory
        {
            get
            {
                return _selectedCategory;
            }
            set
            {
                _selectedCategory = value;
                RaisePropertyChanged(() => selectedCategory);
            }
        }

        PickerDictionary _selectedLanguage;

        public PickerDictionary SelectedLanguage
        {
            get
            {
                return _selectedLanguage;
            }
            set
            {
                _selectedLanguage = value;
                RaisePropertyChanged(() => SelectedLanguage);
            }
        }

        List<PickerDictionary> _owners;

        public List<PickerDictionary> Owners
        {
            get { return _owners; }
            set
            {
                _owners = value;
                RaisePropertyChanged(() => Owners);
            }
        }

        PickerDictionary _selectedOwner { get; set; }

        public PickerDictionary SelectedOwner
        {
            get { return _selectedOwner; }
            set
            {
                _selectedOwner = value;
                RaisePropertyChanged(() => SelectedOwner);
                RaisePropertyChanged(() => IsVisible);
            }
        }
        public bool IsVisible
        {
            get
            {
                // True only for a name with visible content and at most 50 characters, whitespace
                // included: a 50-character name gives true, 51 gives false, and "   " gives false.
                return !string.IsNullOrWhiteSpace(DocumentName) && !(DocumentName.Length>50);
            }
        }
        /// <summary>
        /// Each read builds a new Command. AddMiscellanousAsync is async void, so Execute returns
        /// before the request finishes.
        /// </summary>
        public Command AddDocument
        {
            get
            {
                return new Command(() => AddMiscellanousAsync());
            }
        }

        public Command SelectDocType
        {
            get
            {
                // The parameter is cast with "as", so a parameter that is not a PickerDictionary
                // sets selectedType to null.
                return new Command((Arg) =>
                {
                    selectedType = Arg as PickerDictionary;
                });
            }
        }
        /// <summary>
        /// Submits the form. When connected, it sends the request and branches on the returned
        /// number. On every path, connected or not, it then clears IsBusy and sends the refresh
        /// message.
        /// </summary>
        async void AddMiscellanousAsync()
        {
            IsBusy = true;
            if (CrossConnectivity.Current.IsConnected)
            {
                // The service reply is parsed as an int. A missing language, owner or category
                // maps to ID 0, and the work order id is sent as a string. Both creatorId and
                // lastUpdateId are the current user, and scope and group ids are fixed values.
                var result =int.Parse (await DocumentServiceManager.AddMiscellaneous(new AdhocAdd
                {
                    accessGroup = IsSubcoView ? 153 : 0,
                    creatorId = CurrentUser.UserId,
                    languageId = SelectedLanguage != null ? SelectedLanguage.ID : 0,
                    Owner = SelectedOwner != null ? SelectedOwner.ID : 0,
                    pWoId = PWOID.ToString(),
                    sRDocName = DocumentName,
                    sRDocCategoryId = selectedCategory != null ? selectedCategory.ID : 0,
                    sRDocScopeId = 2,
                    lastUpdateId = CurrentUser.UserId,
                    groupId = 58,
                    lastUpdateDate = DateTime.Now
                }));
                // A positive result means success, -1 means the name is already taken, and any
                // other value, such as 0 or another negative, gets the general failure alert.
                if (result > 0)
                {
                    IsBusy = false;
                    // DocumentName is cleared only after the alert is dismissed, which also makes
                    // IsVisible false. The page is popped after that.
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.DocumentAddedSuccessfully, AppResources.OK).ContinueWith((s) =>
                    {
                        DocumentName = string.Empty;
                    });

                    await Navigation.PopAsync();
                }
                else if (result == -1)
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.DocumentNameAlreadyExist, AppResources.OK);
                }
                else
                {
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.CannotAddDocument, AppResources.OK);
                }
            }
            // This also runs when offline, where no alert is shown. The message lets any
            // subscriber to "UploadDocumentRefresh" with a string sender reload its data.
            IsBusy = false;
            MessagingCenter.Send<string, string>("UploadVersionRefresh", "UploadDocumentRefresh", null);
        }

        /// <summary>
        /// Loads the picker data. CountryId is parsed as an int for the lookup. Types and
        /// Categories are set only when a matching row exists, while Owners, Languages, Scope and
        /// IsSubcoView are set either way.
        /// </summary>
        async void GetMiscellanousAsync()
        {
            IsBusy = true;
            var AddHocInfoResult = await DocumentServiceManager.GetAdHocInfo(int.Parse(CurrentUser.CountryId));
            // Keeps only rows whose category name, trimmed and lower-cased, equals "wo ad-hoc".
            // The pickers are filled only when one remains, because the first row is indexed below.
            AddHocInfoResult = AddHocInfoResult?.Where(w => w.SR_Doc_Category_Name.ToLower().Trim() == "wo ad-hoc").ToList();
            if (AddHocInfoResult != null && AddHocInfoResult.Count > 0)
            {
                // Each picker gets one entry from the first matching row. Both are preselected
                // below, so the request carries a category even if the user picks nothing.
                Types = new List<PickerDictionary>()
                {
                    new PickerDictionary()
                    {
                        ID=AddHocInfoResult[0].SR_Doc_Type_Id,
                        Name=AddHocInfoResult[0].SR_Doc_Type_Name
                    }
                };
                Categories = new List<PickerDictionary>()
                {
                    new PickerDictionary()
                    {
                        ID=AddHocInfoResult[0].SR_Doc_Category_Id,
                        Name=AddHocInfoResult[0].SR_Doc_Category_Name
                    }
                };
                selectedType = Types[0];
                selectedCategory = Categories[0];

            }
            // These IDs, 1 to 3, are what the request sends as Owner. No owner is preselected, so
            // 0 is sent until the user chooses one.
            Owners = new List<PickerDictionary>()
            {
                new PickerDictionary()
                {
                    Name=AppResources.Nokia,
                    ID=1
                },
                new PickerDictionary()
                {
                    Name=AppResources.Customer,
                    ID=2
                },
                new PickerDictionary()
                {
                    Name=AppResources.SubContractor,
                    ID=3
                },
            };
            // These IDs, 1 to 5, are sent as languageId. No language is preselected, so 0 is sent
            // without a choice.
            Languages = new List<PickerDictionary>()
            {
                new PickerDictionary()
                {
                    Name=AppResources.Arabic,
                    ID=1
                },
                 new PickerDictionary()
                {
                    Name=AppResources.English,
                    ID=2
                },
                  new PickerDictionary()
                {
                    Name=AppResources.French,
                    ID=3
                },
                   new PickerDictionary()
                {
                    Name=AppResources.Russian,
                    ID=4
                },
                     new PickerDictionary()
                {
                    Name=AppResources.German,
                    ID=5
                },
            };

            Scope = AppResources.Document_Site;
            // With this set, requests use access group 153 unless the view changes the flag before
            // submitting.
            IsSubcoView = true;
            IsBusy = false;
        }

        /// <summary>
        /// GetMiscellanousAsync is async void and not awaited, so the constructor returns before
        /// the pickers are filled. Their values reach the view later through change notifications.
        /// </summary>
        public AddMiscellaneousViewModel(int pWOID, string PWO_Ref)
        {
            this.PWO_Ref = PWO_Ref;
            this.PWOID = pWOID;
           
            GetMiscellanousAsync();
        }
    }
}
