/*
 * Loads one project site's details by its ID and offers three commands that each open a page about
 * that site. The constructor starts populateInfo without awaiting it, so ProjectSiteInfo is null
 * until the service call returns. It stays null if the device is offline or the call throws, and
 * every command checks for null before acting. The commands share the tap lock with the
 * page-opening methods, which release it only after their push has finished.
 */
using System;
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.ProjectSite;
using BelvaRo.MvvM.Views;
using BelvaRo.ServiceManager;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.ProjectSite
{
    public class ProjectSiteInfoViewModel: BaseViewModel, ITapLockMixin
    {
        /// <summary>
        /// Implemented explicitly, so the lock state is reached only through the ITapLockMixin
        /// interface and is not a public member of this view model.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        public int SR_Project_Site_ID { get; set; }
        /// <summary>
        /// Backing store for ProjectSiteInfo. Assign through the public property instead, because
        /// only its setter raises the change notification the bound view relies on.
        /// </summary>
        ProjectSiteModel _projectSiteInfo { get; set; }

        public ProjectSiteModel ProjectSiteInfo
        {
            get
            {
                return _projectSiteInfo;
            }
            set
            {
                _projectSiteInfo = value;
                RaisePropertyChanged(() => ProjectSiteInfo);
            }
        }

        public ProjectSiteInfoViewModel(int SR_Project_Site_ID)
        {
            this.SR_Project_Site_ID = SR_Project_Site_ID;
            // Not awaited, so the constructor returns before the details arrive. The view picks
            // them up later through the ProjectSiteInfo change notification.
            populateInfo();
        }

        async void populateInfo()
        {
            try
            {
                IsBusy = true;
                // When offline no request is sent and ProjectSiteInfo keeps its previous value
                // (null on first load), which leaves all three commands doing nothing.
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    ProjectSiteInfo = await ProjectSiteServiceManager.ReadProjectSiteDetails(SR_Project_Site_ID);
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                // A failure from the service call is swallowed, and the busy flag is still cleared
                // so the page does not stay in its loading state.
                IsBusy = false;
            }
        }
        /// <summary>
        /// Each command takes the tap lock, and the page-opening method releases it once the push
        /// completes. Further taps are ignored while a page is opening, and until the site is
        /// loaded.
        /// </summary>
        public Command ViewTasks_Command
        {
            get
            {
                return new Command(() =>
                {
                    if (ProjectSiteInfo != null && this.AcquireTapLock())
                    {
                        OpenViewTasksPage();
                    }
                });
            }
        }
        public Command ViewWorkOrders_Command
        {
            get
            {
                return new Command(() =>
                {
                    if (ProjectSiteInfo != null && this.AcquireTapLock())
                    {
                        OpenViewWorkOrdersPage();
                    }
                });
            }
        }
        public Command UpdateMS_E_B_Command
        {
            get
            {
                return new Command(() =>
                {
                    if (ProjectSiteInfo != null && this.AcquireTapLock())
                    {
                        OpenUpdateMS_E_BPage();
                    }
                });
            }
        }
        public async void OpenViewWorkOrdersPage()
        {
            // Every filter is zero or empty except SR_Project_Site, so the work-order list is
            // narrowed to this site's reference alone.
            SearchSDTWO _search = new SearchSDTWO()
            {
                Customer_ID = 0,
                CategoryWO = "",
                SRM = "",
                Project_ID = 0,
                PWO_Status_ID = 0,
                SiteA = "",
                SiteB = "",
                Supplier_ID = 0,
                WO_Ref = "",
                SR_Project_Site = ProjectSiteInfo.SR_Project_Site_Ref
            };
            await Navigation.PushAsync(new WorkOrderListPage(_search, SR_Project_Site_ID, ""));
            this.ReleaseTapLock();
        }
        public async void OpenViewTasksPage()
        {
            // Passes the site ID with the reference and master mission ID from the loaded details.
            // When reached through its command, the null check there guarantees those details
            // exist.
            await Navigation.PushAsync(new MvvM.Views.ProjectSite.ProjectSiteTasksPage(SR_Project_Site_ID, ProjectSiteInfo.SR_Project_Site_Ref, ProjectSiteInfo.Master_Mission_ID));
            this.ReleaseTapLock();
        }
        public async void OpenUpdateMS_E_BPage()
        {
            // Hands the whole loaded model to the milestones page rather than just the site ID.
            await Navigation.PushAsync(new Views.ProjectSite.ProjectSiteMilestonesPage(ProjectSiteInfo));
            this.ReleaseTapLock();
        }
    }
}
