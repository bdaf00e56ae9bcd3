/*
 * Loads the hold entries of one milestone and exposes them to a page, together with a flag for an
 * empty list. The constructor stores whichever milestone id it gets and starts populateInfo.
 * populateInfo picks one of two service reads by which id is set, and RefreshCommand runs the same
 * load again. ItemClick opens a detail page for a tapped entry, guarded by the tap lock. Errors in
 * the load are caught and only clear the busy flag.
 */
using System;
using System.Collections.Generic;
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Views.Milestones;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using Xamarin.Forms;
using BelvaRo.Extensions;

namespace BelvaRo.MvvM.ViewModels.Milestones
{
    public class MilestoneHoldViewModel : BaseViewModel, ITapLockMixin
    {
        /// <summary>
        /// Per-instance state used by the AcquireTapLock and ReleaseTapLock extension calls in
        /// ItemClick.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }
        private List<MilestoneHoldModel> _milestonesHold { get; set; }

        public List<MilestoneHoldModel> MilestonesHold
        {
            get { return _milestonesHold;  }
            set
            {
                _milestonesHold = value;
                RaisePropertyChanged(() => MilestonesHold);
            }
        }

        /// <summary>
        /// If both ids are set, populateInfo reads by this one and ignores
        /// SR_Project_Site_Task_Milestone_Id.
        /// </summary>
        public int? SR_WO_Milestone_Id { get; set; }

        public int? SR_Project_Site_Task_Milestone_Id { get; set; }

        private bool _EmptyValues { get; set; }

        public bool EmptyValues
        {
            get { return _EmptyValues;  }
            set { _EmptyValues = value;  RaisePropertyChanged(() => EmptyValues); }
        }

        private bool _IsRefreshing { get; set; }

        public bool IsRefreshing
        {
            get { return _IsRefreshing; }
            set { _IsRefreshing = value; RaisePropertyChanged(() => IsRefreshing); }
        }
        public Command RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsRefreshing = true;
                    populateInfo();
                    IsRefreshing = false;
                });
            }
        }
        public Command ItemClick
        {
            get
            {
                return new Command(async item =>
                {

                    if (this.AcquireTapLock())
                    {
                        // A null tap releases the lock before returning, without navigating.
                        if (item == null)
                        {
                            this.ReleaseTapLock();
                            return;
                        }

                        // The as cast yields null for any other type, and that null is then passed
                        // to MilestoneHoldInfoPage.
                        var detailModel = item as MilestoneHoldModel;
                        item = null;
                        await Navigation.PushAsync(new MilestoneHoldInfoPage(detailModel));

                        this.ReleaseTapLock();
                    }
                });
            }
        }
        public MilestoneHoldViewModel(int? SR_WO_Milestone_Id = null, int? SR_Project_Site_Task_Milestone_Id = null)
        {
            this.SR_WO_Milestone_Id = SR_WO_Milestone_Id;
            this.SR_Project_Site_Task_Milestone_Id = SR_Project_Site_Task_Milestone_Id;
            // The load is started without being awaited, so the constructor returns before
            // MilestonesHold is filled.
            populateInfo();
        }
        private async void populateInfo()
        {
            try
            {
                IsBusy = true;
                // With neither id set no read happens and MilestonesHold stays null, so
                // EmptyValues becomes true.
                if (SR_WO_Milestone_Id != null)
                    MilestonesHold = await MilestonesServiceManager.ReadWOMilestoneHold(SR_WO_Milestone_Id.Value);
                else if (SR_Project_Site_Task_Milestone_Id != null)
                    MilestonesHold = await ProjectSiteServiceManager.ReadProjectSiteMilestoneHoldReason(SR_Project_Site_Task_Milestone_Id.Value);


                if (MilestonesHold == null || MilestonesHold.Count == 0)
                {
                    EmptyValues = true;
                }
                else
                {
                    EmptyValues = false;
                }

                IsBusy = false;
            }
            catch (Exception )
            {

                // A failed read leaves MilestonesHold and EmptyValues as they were before the
                // call.
                IsBusy = false;
            }

           
        }
        public override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
