/*
 * Backs a page showing one document version's details, exposing the document and whether deletion
 * is offered, both with change notifications for binding. The constructor stores the document and
 * decides delete visibility from its row number, enabled flag and subcontractor flags. One command
 * opens the document path as an external link. The other confirms with the user, calls the service
 * to delete the version, then broadcasts a refresh message and pops the page on success.
 */
using System;
using System.Net.Http;
using Acr.UserDialogs;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Document;
using BelvaRo.Resx;
using GalaSoft.MvvmLight;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Plugin.Connectivity;
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.ServiceManager;
using BelvaRo.MvvM.Views;
namespace BelvaRo.MvvM.ViewModels.Document
{
   public class DocumentInfoViewModel : BaseViewModel, ITapLockMixin
    {
        bool _IsDeleteVisible;
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        public int DocumentId { set; get; }
        DocumentInfo _Info { get; set; }
        public DocumentInfo Info
        {
            set
            {
                _Info = value;
                RaisePropertyChanged(() => Info);
            }
            get
            {
                return _Info;
            }
        }

        public bool IsDeleteVisible {

            set
            {
                _IsDeleteVisible = value;
                RaisePropertyChanged(() => IsDeleteVisible);
            }
            get
            {
                return _IsDeleteVisible;
            }
        }

        public Xamarin.Forms.Command RedirctToLink
        {

            get
            {

                // Each read of this property builds a new Command instance.
                return new Xamarin.Forms.Command(async () =>
           {
               // Only absolute, well-formed URIs are opened; relative or malformed paths produce
               // an alert instead.
               if(Uri.IsWellFormedUriString(Info.Document_Path,UriKind.Absolute))
               {
                   var uri = new Uri(Info.Document_Path);
                                 Device.OpenUri(uri);
               }else
               {
                   await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.InvalidYUL, AppResources.OK);
               }
                  
                });
            }
        }

        public Xamarin.Forms.Command DeleteDocumentVersion
        {

            get
            {

                return new Xamarin.Forms.Command(async () =>
                {
                    // The delete flow runs only when AcquireTapLock returns true, and
                    // ReleaseTapLock is called when it finishes.
                    if (this.AcquireTapLock())
                    {
                        bool isDelete = await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ConfirmDeleteDocumentVersion, AppResources.Yes, AppResources.No);
                        if (isDelete)
                        {
                            IsBusy = true;
                            // The service returns a string that is read as the new numeric result
                            // on success or shown to the user as the error text otherwise.
                            var resut = await DocumentServiceManager.DeleteDocumentVersion(Info.SR_Document_Version_ID);
                            IsBusy = false;
                            int id = 0;
                            // TryParse leaves id at 0 for non-numeric text, so "15" counts as
                            // success while an error message falls to the else branch.
                            int.TryParse(resut, out id);
                            if (id > 0)
                            {

                                await App.Master.DisplayAlert(AppResources.ATLASMessage, AppResources.DocumentDeletedSuccessfully, AppResources.OK);
                                // Subscribers listening for "RefreshDocumentVersion" get this
                                // before the page is popped, so they can reload the version list.
                                MessagingCenter.Send("DocInfo", "RefreshDocumentVersion", "Success");
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                await App.Master.DisplayAlert(AppResources.ATLASMessage, resut, AppResources.OK);
                            }


                        }
                        this.ReleaseTapLock();
                    }

                });
            }
        }
        public DocumentInfoViewModel(DocumentInfo document)
        {
            Info = document;
            // && binds tighter than ||, so any enabled document with ROWNUMBER up to 1 qualifies,
            // and direct-from-subco or subco-deliverable ones up to 3; for example, ROWNUMBER 2
            // with Enable and IsSubcoDeliverable set is visible, but without either subco flag it
            // is hidden.
            if ((document.Is_Direct_From_Subco && document.ROWNUMBER <= 3 && document.Enable || document.IsSubcoDeliverable && document.ROWNUMBER <= 3 && document.Enable) || document.ROWNUMBER <= 1 && document.Enable)
            {
                IsDeleteVisible = true;
            }
            else
            {
                IsDeleteVisible = false;
            }
        }
    }
}
