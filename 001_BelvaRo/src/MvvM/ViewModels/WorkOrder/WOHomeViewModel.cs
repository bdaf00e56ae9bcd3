/*
 * Shows a work order's header fields and a list of tabs for it, and opens the page for whichever
 * tab is tapped. The constructor copies status, site and project site values from the model and
 * starts PopulateTabs, which reads the country roles for the order's company and then builds the
 * tab list from those roles and the order's category and SRM flag. Taps reach
 * NavigateToSelectedTab through the SelectedItem command, which matches the tab label and pushes
 * the matching page. CountryRoles is shared between tab building and navigation, since the info
 * page also gets its amount flag. A tap lock allows only one navigation at a time.
 */
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Country;
using BelvaRo.MvvM.ViewModels.WorkOrder;
using BelvaRo.MvvM.Views;
using BelvaRo.MvvM.Views.AdditionalItems;
using BelvaRo.MvvM.Views.Contingency;
using BelvaRo.MvvM.Views.Document;
using BelvaRo.MvvM.Views.IFB;
using BelvaRo.MvvM.Views.Milestones;
using BelvaRo.MvvM.Views.ProjectSite;
using BelvaRo.MvvM.Views.ServiceRequest;
using BelvaRo.MvvM.Views.Sites;
using BelvaRo.MvvM.Views.SRM;
using BelvaRo.MvvM.Views.WorkOrder;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using GalaSoft.MvvmLight;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.WorkOrder
{
    public class WOHomeViewModel : BaseViewModel, ITapLockMixin
    {
        #region Initialization
        public WOHomeViewModel(WorkOrderModel currentWorkOrder)
        {
            CurrentWorkOrder = currentWorkOrder;
            StatusText = currentWorkOrder.PWO_Status_Name;
            SiteAName = currentWorkOrder.SiteA;
            SiteACode = currentWorkOrder.SiteACode;
            Project_Site_Ref = currentWorkOrder.SR_Project_Site_Ref;
            // Stored as text and parsed back with Int32.Parse when the project site tab is opened.
            Project_Site_ID = currentWorkOrder.SR_Project_Site_ID.ToString();
            // PopulateTabs is async void, so the constructor returns while the roles read is still
            // pending, and CountryRoles is null until it completes.
            PopulateTabs();
        }

        #endregion

        #region Populate UI
        /// <summary>
        /// Tabs depend on the country roles, so GetWoTabs must run after the await. WoTabs is null
        /// until then.
        /// </summary>
        private async void PopulateTabs()
        {
            IsBusy = true;
            // Company_ID on the order decides which country's roles apply, and so which optional
            // tabs appear.
            CountryRoles = await CountryServiceManger.ReadCountryRoles(CurrentWorkOrder.Company_ID);
            WoTabs = GetWoTabs();
            // The busy flag is cleared only after the finished list has been assigned, so the list
            // and the indicator change together.
            IsBusy = false;
        }

        /// <summary>
        /// Tab order is fixed. The project site tab is skipped for "Parent" orders, and contingency
        /// and IFB are skipped for "Child" orders. For example, a "Child" order with SRM disabled
        /// gets 7 tabs: project site, info, site info, services, additional items, milestones,
        /// document.
        /// </summary>
        private List<WorkOrderTabItem> GetWoTabs()
        {
            List<WorkOrderTabItem> result = new List<WorkOrderTabItem>();
            // Any category other than "Parent", including null or an empty value, gets the project
            // site tab first.
            if (CurrentWorkOrder.WO_Category != "Parent")
            {
                result.Add(new WorkOrderTabItem
                {
                    TabName = AppResources.OpenProjectSite
                });
            }
            result.Add(new WorkOrderTabItem
            {
                TabName = AppResources.WorkOrder_Info
            });
            result.Add(new WorkOrderTabItem
            {
                TabName = AppResources.Site_Info
            });
            result.Add(new WorkOrderTabItem
            {
                TabName = AppResources.Services_Tasks_Page
            });
            result.Add(new WorkOrderTabItem
            {
                TabName = AppResources.AdditionalItems
            });
            result.Add(new WorkOrderTabItem
            {
                TabName = AppResources.Milestones
            });
            // Is_SRM is text, and only "1" counts. The country must also enable SRM.
            if (CurrentWorkOrder.Is_SRM == "1" && CountryRoles.SRM_Enabled)
            {
                result.Add(new WorkOrderTabItem
                {
                    TabName = AppResources.SRM
                });
            }
            // Any category other than "Child" may get contingency and IFB. For example, a "Parent"
            // order with Is_SRM "1" and all three country flags set gets 9 tabs: info, site info,
            // services, additional items, milestones, SRM, contingency, IFB, document.
            if (CurrentWorkOrder.WO_Category != "Child")
            {
                if (CountryRoles.Contingency_Enabled)
                {
                    result.Add(new WorkOrderTabItem
                    {
                        TabName = AppResources.Contiengecies
                    });
                }
                if (CountryRoles.IFB_Enabled)
                {
                    result.Add(new WorkOrderTabItem
                    {
                        TabName = AppResources.IFB
                    });
                }
            }
            // Document is added in every case, so it is always the last tab.
            result.Add(new WorkOrderTabItem
            {
                TabName = AppResources.Document
            });
            return result;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Each setter below raises a change notification on every assignment, with no equality
        /// check, so setting the same value still refreshes the binding.
        /// </summary>
        private string _StatusText;
        public string StatusText
        {
            get
            {
                return _StatusText;
            }
            set
            {
                _StatusText = value;
                RaisePropertyChanged(() => StatusText);
            }
        }

        private string _SiteAName;
        public string SiteAName
        {
            get
            {
                return _SiteAName;
            }
            set
            {
                _SiteAName = value;
                RaisePropertyChanged(() => SiteAName);
            }
        }

        private string _SiteACode;
        public string SiteACode
        {
            get
            {
                return _SiteACode;
            }
            set
            {
                _SiteACode = value;
                RaisePropertyChanged(() => SiteACode);
            }
        }

        private int _PWO_ID;
        public int PWO_ID
        {
            get
            {
                return _PWO_ID;
            }
            set
            {
                _PWO_ID = value;
                RaisePropertyChanged(() => PWO_ID);
            }
        }

        /// <summary>
        /// The list is fully built before it is assigned, because only replacing it raises a
        /// notification, and adding to a List afterwards would not update the UI.
        /// </summary>
        List<WorkOrderTabItem> _WoTabs { get; set; }
        public List<WorkOrderTabItem> WoTabs
        {
            set { _WoTabs = value; RaisePropertyChanged(() => WoTabs); }
            get { return _WoTabs; }
        }

        /// <summary>
        /// Assigned once by PopulateTabs. Its SRM, contingency and IFB flags shape the tab list,
        /// and View_WorkOrder_Amount is forwarded to the info page.
        /// </summary>
        public CountryRoles CountryRoles { get; set; }
        #endregion

        #region private properties
        WorkOrderModel CurrentWorkOrder { get; set; }
        string Project_Site_Ref;
        string Project_Site_ID;
        #endregion

        /// <summary>
        /// tabs tasked
        /// </summary>
        #region Marked item command

        public Command SelectedItem
        {
            get
            {
                // A new Command is created on each read of the property. The tapped item reaches
                // the handler as an untyped object.
                return new Command((item) => {
                    NavigateToSelectedTab(item);
                });
            }
        }
        #endregion

        #region Buteen Navigation Action

        /// <summary>
        /// Tabs are matched by their localized AppResources label. The labels here must stay
        /// identical to those set in GetWoTabs.
        /// </summary>
        private async void NavigateToSelectedTab(object item)
        {
            // When the lock cannot be acquired, the tap is ignored and nothing else in this method
            // runs.
            if (this.AcquireTapLock())
            {
                // Local copy taken once, so every branch uses the same order.
                var CurrentWorkOrder = this.CurrentWorkOrder;
                // The lock is released before returning, so the tab can be tapped again once
                // online.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);
                    this.ReleaseTapLock();
                    return;
                }
                // item is expected to be a WorkOrderTabItem.
                var item_value = (item as WorkOrderTabItem).TabName;
                // Labels are compared by plain string equality, so both sides come from the same
                // localized resources in the current culture.
                if (item_value == AppResources.OpenProjectSite)
                {
                    // The project site id text captured at construction is parsed here, not the
                    // model's current value.
                    await Navigation.PushAsync(new ProjectSiteInfoPage(Int32.Parse(Project_Site_ID)));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.WorkOrder_Info)
                {
                    // PWO_ID is text on the model, and Int32.Parse throws on null or non-numeric
                    // values.
                    await Navigation.PushAsync(new WorkOrderInfoPage(Int32.Parse(CurrentWorkOrder.PWO_ID), CurrentWorkOrder.Creator, CountryRoles.View_WorkOrder_Amount));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.Milestones)
                {
                    // Milestones, site info, contingency, services and additional items pages
                    // receive the whole model, while info, SRM and IFB pages receive only the
                    // parsed order id.
                    await Navigation.PushAsync(new WorkOrderMilestonesPage(CurrentWorkOrder));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.Site_Info)
                {
                    await Navigation.PushAsync(new SiteInfoMainPage(CurrentWorkOrder));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.Contiengecies)
                {
                    await Navigation.PushAsync(new ContingencyView(CurrentWorkOrder));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.Services_Tasks_Page)
                {
                    await Navigation.PushAsync(new ServicesWorkOrder(CurrentWorkOrder));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.Items)
                {
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.Document)
                {
                    // Convert.ToInt32 turns a null string into 0, where the Int32.Parse calls in
                    // other branches would throw.
                    var PWO_ID = Convert.ToInt32(CurrentWorkOrder.PWO_ID);
                    var Master_Missions_ID = Convert.ToInt32(CurrentWorkOrder.Master_Missions_ID);
                    var Site_ID = Convert.ToInt32(CurrentWorkOrder.Site_ID);
                    // The document page gets the three converted ids plus the order reference and
                    // status name as text.
                    await Navigation.PushAsync(new DocumentTypes(PWO_ID, Master_Missions_ID, Site_ID, CurrentWorkOrder.WO_Ref, CurrentWorkOrder.PWO_Status_Name));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.SRM)
                {
                    // SRM and IFB both build their pages from the same parsed PWO_ID as the info
                    // tab.
                    await Navigation.PushAsync(new SrmTabPage(Int32.Parse(CurrentWorkOrder.PWO_ID)));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.AdditionalItems)
                {
                    await Navigation.PushAsync(new AdditionalItemsView(CurrentWorkOrder));
                    this.ReleaseTapLock();
                }
                else if (item_value == AppResources.IFB)
                {
                    await Navigation.PushAsync(new IFBPage(Int32.Parse(CurrentWorkOrder.PWO_ID)));
                    this.ReleaseTapLock();
                }
            }
        }
        #endregion
    }
}
