/*
 * Loads the milestones of one project-site task through ProjectSiteServiceManager and exposes them
 * for binding, along with an empty flag and the busy and refresh flags. The constructor stores the
 * task ID and starts populateInfo, which RefreshCommand also calls. Every setter raises a
 * property-changed notification so a bound view follows each change. ItemClick only takes the tap
 * lock and gives it back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models.ProjectSite;
using BelvaRo.MvvM.Views;
using BelvaRo.ServiceManager;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.ProjectSite
{
    public class ProjectSiteTaskMilestonesViewModel : BaseViewModel, ITapLockMixin
    {
        /// <summary>
        /// Implemented explicitly, so the tap-lock state that ITapLockMixin requires stays off the
        /// public members this class offers for binding.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        private List<ProjectSiteTaskMilestoneModel> _TaskMilestones;

        public List<ProjectSiteTaskMilestoneModel> TaskMilestones
        {
            set
            {
                _TaskMilestones = value;
                RaisePropertyChanged(() => TaskMilestones);
            }
            get { return _TaskMilestones; }
        }
        public int SR_Project_Site_Tasks_ID { get; set; }

        private bool _EmptyValues { get; set; }
        public bool EmptyValues
        {
            get
            {
                return _EmptyValues;
            }
            set
            {
                _EmptyValues = value;
                RaisePropertyChanged(() => EmptyValues);
            }
        }

        private bool _IsRefreshing { get; set; }
        public bool IsRefreshing
        {
            get
            {
                return _IsRefreshing;
            }
            set
            {
                _IsRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public Command RefreshCommand
        {
            get
            {
                // populateInfo is async void and is not awaited, so this lambda returns once the
                // read has started. IsRefreshing therefore drops back to false at that point,
                // while IsBusy stays set until the read finishes.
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
                System.Windows.Input.ICommand command = new Command(item =>
                {
                    if (this.AcquireTapLock())
                    {
                this.ReleaseTapLock();
                     }
              });

                // Each get builds fresh command objects, and the outer Command passes its
                // parameter straight to the inner command's Execute.
                return new Command(command.Execute);
            }
        }

        public ProjectSiteTaskMilestonesViewModel(int SR_Project_Site_Tasks_ID)
        {
            this.SR_Project_Site_Tasks_ID = SR_Project_Site_Tasks_ID;
            // The load is not awaited here, so TaskMilestones may still be null when the
            // constructor returns.
            populateInfo();
        }
        private async void populateInfo()
        {
            try
            {
                IsBusy = true;
                TaskMilestones = await ProjectSiteServiceManager.ReadProjectSiteTaskMilestones(SR_Project_Site_Tasks_ID);
                if(TaskMilestones == null || TaskMilestones.Count == 0)
                {
                    EmptyValues = true;
                }
                else {
                    EmptyValues = false;
                }
                IsBusy = false;
            }
            catch(Exception ex)
            {
                // Any exception is swallowed and only IsBusy is reset, so TaskMilestones and
                // EmptyValues keep whatever they held before this call.
                IsBusy = false;
            }
        }
        public override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
