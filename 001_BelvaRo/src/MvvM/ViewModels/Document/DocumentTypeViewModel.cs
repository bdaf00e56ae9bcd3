/*
 * Shows three document counts for a work order, split by scope, and opens the document list for
 * whichever scope is tapped. Each time the page appears, ReadDocumentType awaits the work order,
 * site and project counts one after another. Each count asks
 * DocumentServiceManager.ReadWODocumentsCount with its scope id (3 work order, 2 site, 1 project),
 * group 58 and is_Applicable 1. It keeps the raw number for navigation and a labelled string for
 * display. The tap commands pass that stored number, the ids and a scope name to
 * DocumentPlaceholder.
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
using System.Threading.Tasks;
using BelvaRo.ServiceManager;
using BelvaRo.MvvM.Models.Document;
using System.Collections.Generic;
using Plugin.Connectivity;
using BelvaRo.MvvM.Views.Document;

namespace BelvaRo.MvvM.ViewModels.Document
{
    public class DocumentTypeViewModel : BaseViewModel,ITapLockMixin
    {
        /// <summary>
        /// Raw counts handed to DocumentPlaceholder by the tap commands; 0 until the first load
        /// finishes, and 0 after a load done offline.
        /// </summary>
        int CountOfProjectDoc;
        int CountOfSiteDoc;
        int CountOfWODoc;
        #region Properties
        /// <summary>
        /// Explicit interface implementation, so the lock state is reachable only through
        /// ITapLockMixin, as the lock extension calls use it.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        public int PwoId
        {
            get;
            set;
        }
        public int MasterMissionId
        {
            get;
            set;
        }
        public int SiteId
        {
            get;
            set;
        }
        public int CompanyId
        {
            get;
            set;
        }
        public int CompanyContactId
        {
            get;
            set;
        }
        public string WoRef
        {
            get;
            set;
        }
        public string Internal_Status
        {
            get;
            set;
        }
        /// <summary>
        /// Builds a new fixed list on every read; its counts are literal strings, not service
        /// results.
        /// </summary>
        public List<DocTypes>LocalDoctypesList
        {
            get
            {
                return new List<DocTypes>
            {
                new DocTypes { type="Work Order",Count="25"},
                new DocTypes { type="Project", Count="50"},
                new DocTypes { type="Site",Count="10" }
            };
            }
        }

        string _WorkorderCount;
        /// <summary>
        /// Label text made of the resource prefix followed directly by the count, with no separator
        /// added, so any spacing must come from the resource.
        /// </summary>
        public string WorkorderCount
        {
            get
            {
                return _WorkorderCount;
            }
            set
            {
                _WorkorderCount = value;
                RaisePropertyChanged(() => WorkorderCount);
            }
        }

        string _SitDocumentCount;
        public string SitDocumentCount
        {
            get
            {
                return _SitDocumentCount;
            }
            set
            {
                _SitDocumentCount = value;
                RaisePropertyChanged(() => SitDocumentCount);
            }
        }

        string _ProjectDocumentCount;
        public string ProjectDocumentCount
        {
            get
            {
                return _ProjectDocumentCount;
            }
            set
            {
                _ProjectDocumentCount = value;
                RaisePropertyChanged(() => ProjectDocumentCount);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Calling .Value on a null id throws InvalidOperationException, so pwoId, masterMissionId
        /// and siteId must all have values.
        /// </summary>
        public DocumentTypeViewModel(int? pwoId, int? masterMissionId, int? siteId, string woRef)
        {
            PwoId = pwoId.Value;
            MasterMissionId = masterMissionId.Value;
            SiteId = siteId.Value;
            WoRef = woRef;
            Internal_Status = Internal_Status;
        }
        #endregion
        /// <summary>
        /// async void started from OnAppearing. The three awaits run in sequence, so IsBusy stays
        /// true until the project count is done.
        /// </summary>
        async void ReadDocumentType()
        {
            IsBusy = true;
            // The work order count filters by pwoId without a site, the site count by SiteId
            // without a work order, and the project count by the master mission alone.
            await WorkOrderCount(PwoId, MasterMissionId, null, Doc_Scope_Id: 3, group_Id: 58, is_Applicable: 1);
            await SiteDocCount(null, MasterMissionId, SiteId, Doc_Scope_Id: 2, group_Id: 58, is_Applicable: 1);
            await ProjectDocCount(null, MasterMissionId, null, Doc_Scope_Id: 1, group_Id: 58, is_Applicable: 1);
            IsBusy = false;
        }

        #region Service Manager Methods
        /// <summary>
        /// When offline, the service is skipped and result stays 0, so the label reads the prefix
        /// followed by 0.
        /// </summary>
        async Task<int> WorkOrderCount(int? pwoId, int? masterMissionId, int? siteId, int? Doc_Scope_Id, int? group_Id, int? is_Applicable)
        {
            int result = 0;
            if (CrossConnectivity.Current.IsConnected)
            {
                result = await DocumentServiceManager.ReadWODocumentsCount(pwoId, masterMissionId, siteId, Doc_Scope_Id, group_Id, is_Applicable);
            }

            CountOfWODoc = result;
            WorkorderCount = string.Format("{0}{1}", AppResources.DocTypes_Workorder, result);
            return 1;
        }

        /// <summary>
        /// Same flow as WorkOrderCount, storing into the site fields.
        /// </summary>
        async Task<int> SiteDocCount(int? pwoId, int? masterMissionId, int? siteId, int? Doc_Scope_Id, int? group_Id, int? is_Applicable)
        {
            int result = 0;
            if (CrossConnectivity.Current.IsConnected)
            {
                result = await DocumentServiceManager.ReadWODocumentsCount(pwoId, masterMissionId, siteId, Doc_Scope_Id, group_Id, is_Applicable);
            }

            CountOfSiteDoc = result;
            SitDocumentCount = string.Format("{0}{1}", AppResources.DocTypes_Site, result);
            return 1;
        }

        /// <summary>
        /// Same flow as WorkOrderCount, storing into the project fields.
        /// </summary>
        async Task<int> ProjectDocCount(int? pwoId, int? masterMissionId, int? siteId, int? Doc_Scope_Id, int? group_Id, int? is_Applicable)
        {
            int result = 0;
            if (CrossConnectivity.Current.IsConnected)
            {
                result = await DocumentServiceManager.ReadWODocumentsCount(pwoId, masterMissionId, siteId, Doc_Scope_Id, group_Id, is_Applicable);
            }

            CountOfProjectDoc = result;
            ProjectDocumentCount = string.Format("{0}{1}", AppResources.DocTypes_Project, result);
            return 1;
        }
        #endregion

        /// <summary>
        /// Counts are reloaded on every appearance, so returning from a document list shows current
        /// numbers.
        /// </summary>
        public override void OnAppearing()
        {
            ReadDocumentType();
        }

        /// <summary>
        /// WoClick is used to provide command binding for work order section click.
        /// </summary>
        /// <value>The wo click.</value>
        public Command WorkOrderClickCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.AcquireTapLock())
                    {
                        // Only the work order scope passes WoRef; the site and project commands
                        // pass null. The lock is released after the push completes.
                        await Navigation.PushAsync(new DocumentPlaceholder(PwoId, WoRef, MasterMissionId, SiteId, "Wo", CountOfWODoc));
                        this.ReleaseTapLock();
                    }


                });
            }
        }
        /// <summary>
        /// SiteClick is used to provide command binding for site section click.
        /// </summary>
        /// <value>The site click.</value>
        public Command SiteClickCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.AcquireTapLock())
                    {
                        // The site scope passes the real SiteId, unlike the project command.
                        await Navigation.PushAsync(new DocumentPlaceholder(PwoId, null, MasterMissionId, SiteId, "Site", CountOfSiteDoc));
                        this.ReleaseTapLock();
                    }

                });
            }
        }
        /// <summary>
        /// ProjectClick is used to provide command binding for Project section click.
        /// </summary>
        /// <value>The project click.</value>
        public Command ProjectClickCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.AcquireTapLock())
                    {
                        // The project scope passes 0 as the site id, so the list is not tied to a
                        // site.
                        await Navigation.PushAsync(new DocumentPlaceholder(PwoId, null, MasterMissionId, 0, "Project", CountOfProjectDoc));
                        this.ReleaseTapLock();
                    }


                });
            }
        }
    }
}
