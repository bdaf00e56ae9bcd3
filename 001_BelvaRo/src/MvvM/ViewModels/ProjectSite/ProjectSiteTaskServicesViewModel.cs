/*
 * Loads the services attached to one project-site task from ProjectSiteServiceManager and
 * publishes them for binding, together with an empty flag and the busy and refresh flags. Both the
 * constructor and RefreshCommand run populateInfo, which fills TaskServices and then sets
 * EmptyValues from the result. Each setter notifies bound views of its change. ItemClick does
 * nothing beyond acquiring and releasing the tap lock.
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
    public class ProjectSiteTaskServicesViewModel : BaseViewModel, ITapLockMixin
    {
        /// <summary>
        /// Explicit implementation keeps this ITapLockMixin state out of the class's public,
        /// bindable surface.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        private List<ProjectSiteTaskServiceModel> _TaskServices;

        public List<ProjectSiteTaskServiceModel> TaskServices
        {
            set
            {
                _TaskServices = value;
                RaisePropertyChanged(() => TaskServices);
            }
            get { return _TaskServices; }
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
                // Since populateInfo is async void and runs without an await, IsRefreshing returns
                // to false as soon as the read is started rather than when it ends. IsBusy is the
                // flag that spans the whole load.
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

                // A new pair of commands is created on every get, and the returned one forwards
                // its argument to the inner command's Execute.
                return new Command(command.Execute);
            }
        }

        public ProjectSiteTaskServicesViewModel(int SR_Project_Site_Tasks_ID)
        {
            this.SR_Project_Site_Tasks_ID = SR_Project_Site_Tasks_ID;
            // The constructor starts the read without waiting for it, so TaskServices can still be
            // unset when construction finishes.
            populateInfo();
        }
        private async void populateInfo()
        {
            try
            {
                IsBusy = true;
                TaskServices = await ProjectSiteServiceManager.ReadProjectSiteTaskServices(SR_Project_Site_Tasks_ID);
                // A null result and an empty list are treated alike, and both set EmptyValues to
                // true.
                if(TaskServices == null || TaskServices.Count == 0)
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
                // Failures are caught and dropped after clearing IsBusy, and TaskServices and
                // EmptyValues are left as they were before the call.
                IsBusy = false;
            }
        }
        public override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
