/*
 * Loads the details of one site by id and, when the site has coordinates, lets the user open them
 * in a platform map. The constructor starts an unawaited async load that fills SiteInfo. The
 * SiteInfo setter also signals DisplayShowOnMap, which is derived from SiteInfo's coordinates.
 * ShowOnMap passes those coordinates to the ISiteMapping dependency service under the tap lock.
 * Any exception there shows a not-available alert.
 */
using BelvaRo.Base;
using BelvaRo.DependencyServices.Maps;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models.Sites;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using System;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Sites
{
    public class SiteInfoViewModel : BaseViewModel, ITapLockMixin
    {
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        SiteInfoModel _siteInfo { get; set; }
        public SiteInfoModel SiteInfo
        {
            get
            {
                return _siteInfo;
            }
            set
            {
                _siteInfo = value;
                RaisePropertyChanged(() => SiteInfo);
                // DisplayShowOnMap has no setter and is computed from SiteInfo, so its change must
                // be raised here or the bound view keeps the old value.
                RaisePropertyChanged(() => DisplayShowOnMap);
            }
        }

        bool _DisplayShowOnMap { get; set; }

        public bool DisplayShowOnMap
        {
            get
            {
                // This is true only when both coordinates are non-null and non-empty. For example,
                // Latitude "12.3" with Longitude "" gives false, and a null SiteInfo also gives
                // false.
                if (SiteInfo != null)
                {
                    if (!String.IsNullOrEmpty(SiteInfo.Latitude) && !String.IsNullOrEmpty(SiteInfo.Longitude))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
        }

        public Command ShowOnMap { get { return new Command(() => { ShowSiteOnMapAction(); }); } }

        private void ShowSiteOnMapAction()
        {
            try
            {
                if (this.AcquireTapLock())
                {

                    // If SiteInfo is still null because the load has not finished or failed,
                    // reading Latitude throws, and the catch below shows the alert.
                    DependencyService.Get<ISiteMapping>().ShowOnMap(SiteInfo.Latitude, SiteInfo.Longitude);
                    this.ReleaseTapLock();
                }
            }
            catch (Exception)
            {
                App.Master.DisplayAlert(AppResources.ATLASMessage, AppResources.NotAvailable, AppResources.OK);
                // The lock is released here as well, so a failed map call does not block later
                // taps.
                this.ReleaseTapLock();
            }
        }

        public SiteInfoViewModel(int Site_Id)
        {
            // This is an async void call and is not awaited, so the constructor returns before
            // SiteInfo is set.
            populateInfo(Site_Id);
        }

        async void populateInfo(int Site_Id)
        {
            try
            {
                IsBusy = true;
                SiteInfo = await SiteInfoServiceManager.GetWorkOrderSiteInfo(Site_Id);
                IsBusy = false;
            }
            catch (Exception)
            {
                // A failed load clears IsBusy and leaves SiteInfo unchanged, so DisplayShowOnMap
                // stays false if no site was loaded before.
                IsBusy = false;
            }
        }

        public override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
