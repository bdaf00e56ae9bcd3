/*
 * Lists the tasks of one project site, read through ProjectSiteServiceManager by site ID, and lets
 * the user open either the services page or the milestones page for a tapped task. Loading works
 * the same way as in the task services and milestones view models: the constructor and
 * RefreshCommand both call populateInfo, which sets the list, EmptyValues and IsBusy. Tapping an
 * item shows an action sheet and pushes the chosen page with the task's name and ID. The tap lock
 * is held until that push completes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models.ProjectSite;
using BelvaRo.MvvM.Views;
using BelvaRo.MvvM.Views.ProjectSite;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.ProjectSite
{
    public class ProjectSiteTasksViewModel : BaseViewModel, ITapLockMixin
    {
        /// <summary>
        /// Declared explicitly, so the state that ITapLockMixin needs does not appear among the
        /// public properties used for binding.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        private List<ProjectSiteTaskModel> _ProjectSiteTasks;

        public List<ProjectSiteTaskModel> ProjectSiteTasks
        {
            set
            {
                _ProjectSiteTasks = value;
                RaisePropertyChanged(() => ProjectSiteTasks);
            }
            get { return _ProjectSiteTasks; }
        }
        public int SR_Project_Site_ID { get; set; }
        public int Master_Mission_ID { get; set; }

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
                // populateInfo is async void and is not awaited here, so IsRefreshing is cleared
                // as soon as the read starts, while IsBusy remains set until the list arrives.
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
                System.Windows.Input.ICommand command = new Command<object>(async(item) =>
                {
                    // The lock is taken before any other step. It is released either on the
                    // null-item return or after the sheet and any navigation have finished.
                    if (this.AcquireTapLock())
                    {
                        if (item == null)
                        {
                            this.ReleaseTapLock();
                            return;
                        }
                    var task = item as ProjectSiteTaskModel;
                    item = null;                    
                        // The same resource strings are compared with the reply below, so the
                        // labels shown to the user and the checks on the reply stay in step.
                        string[] taskOptions = new[] { AppResources.Services, AppResources.Milestones };
                        // DisplayActionSheet returns the text of the pressed button. Pressing
                        // Cancel returns AppResources.Cancel, which matches neither option, so no
                        // page is pushed.
                        string action = await Application.Current.MainPage.DisplayActionSheet(AppResources.Tasks, AppResources.Cancel, null, taskOptions);
                        // A null reply also falls through without pushing a page.
                        if (!(action is null))
                        {
                            if (action == AppResources.Services)
                            {
                                await Navigation.PushAsync(new ProjectSiteTaskServicesPage(task.SR_Task_Name, task.SR_Project_Site_Tasks_ID));
                            }
                            else if (action == AppResources.Milestones)
                            {
                                await Navigation.PushAsync(new ProjectSiteTaskMilestonesPage(task.SR_Task_Name, task.SR_Project_Site_Tasks_ID));
                            }
                        }
                        // The lock is released only after the awaited push, so further taps during
                        // the sheet or the navigation find it still held.
                        this.ReleaseTapLock();
                    }
                });
                // Each get creates new commands, and this outer Command hands the tapped item to
                // the inner command's Execute.
                return new Command(command.Execute);
            }
        }

        public ProjectSiteTasksViewModel(int SR_Project_Site_ID, int Master_Mission_ID)
        {
            this.SR_Project_Site_ID = SR_Project_Site_ID;
            this.Master_Mission_ID = Master_Mission_ID;
            // The read is started but not awaited, so ProjectSiteTasks can still be unset when the
            // constructor returns.
            populateInfo();
        }
        private async void populateInfo()
        {
            try
            {
                IsBusy = true;
                ProjectSiteTasks = await ProjectSiteServiceManager.ReadProjectSiteTasks(SR_Project_Site_ID);
                // EmptyValues becomes true for both a null result and an empty list, and false
                // only when at least one task came back.
                if(ProjectSiteTasks == null || ProjectSiteTasks.Count == 0)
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
                // Errors are swallowed after clearing IsBusy, so ProjectSiteTasks and EmptyValues
                // keep whatever they held before the call.
                IsBusy = false;
            }
        }
        public override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
