using BelvaRo.Base;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using Xamarin.Forms;
using BelvaRo.Authentication;
using BelvaRo.ServiceManager;
using Newtonsoft.Json;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Views;
using Plugin.Connectivity;

using BelvaRo.Resx;

using BelvaRo.Extensions;
namespace BelvaRo.MvvM.ViewModels
{
    /// <summary>
    /// ToDoListViewModel
    /// </summary>
    public class ToDoListViewModel : BaseViewModel, ITapLockMixin
    {

        #region MVVM Member Variables

        bool _IsRunning;

        // LockMixin
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }


        ObservableCollection<ToDoList> _ToDoListInfo { get; set; }
        /// <summary>
        /// ToDoListInfo
        /// </summary>
        public ObservableCollection<ToDoList> ToDoListInfo
        {
            get { return _ToDoListInfo; }
        }

        bool _EmptyValues {get; set;}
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

        public bool IsRunning
        {
            get { return _IsRunning; }
            set
            {
                _IsRunning = value;
                RaisePropertyChanged(() => IsRunning);
            }
        }
        #endregion

        #region Init

        public ToDoListViewModel()
        {

           try{
               
               // populateToDoList is async void, so it returns at its first await and the
               // constructor finishes while the load is still running.
               if (CrossConnectivity.Current.IsConnected)
               {
                  EmptyValues = false;
                   populateToDoList();
               }
               else
               {
                   EmptyValues = true;
               }

           }
            catch(Exception)
           {
               IsBusy = false;
           }
            
        }

        /// <summary>
        /// populateToDoList attaches this handler to each new collection; Remove unhooks items and
        /// Add hooks them, while other actions such as Reset are ignored.
        /// </summary>
        public void ContentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach (ToDoList vm in e.OldItems)
                        vm.PropertyChanged -= EntityViewModelPropertyChanged;
                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (ToDoList vm in e.NewItems)
                    {
                        vm.PropertyChanged += EntityViewModelPropertyChanged;                  
                        // This is the only notice the view gets of the collection populateToDoList
                        // swaps in, because that method writes the field directly; it fires once
                        // per added item.
                        RaisePropertyChanged(() => ToDoListInfo);
                    }
                    break;
            }
        }

        public void EntityViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Returns true so the platform does not handle the back press itself; the app closes only
        /// if the user confirms in the dialog, on any platform.
        /// </summary>
        public override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool exit_confirm = await Application.Current.MainPage.DisplayAlert(Resx.AppResources.ATLASMessage, Resx.AppResources.ExitApp_Confirm, AppResources.Yes, AppResources.No);
                if (exit_confirm)
                    App.Close();

    
            });


            return true;

        }
        #endregion

        #region MVVM Commands

        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public Command RefreshScreenComand
        {
            get
            {
                return new Command(() =>
                 {
                     IsRefreshing = true;

                     // The load returns at its first await, so IsRefreshing drops to false while
                     // requests are still in flight; IsRunning stays true until the load ends.
                     populateToDoList();

                     IsRefreshing = false;
                 });
            }
        }

   public Command ItemClickCommand
        {
            get{
                return new Command(async item =>
                    {
                        // If the lock is already held the tap is ignored; every early return below
                        // releases the lock so later taps still work.
                        if (this.AcquireTapLock())
                        {
                            if (item == null)
                            {
                                this.ReleaseTapLock();
                                return;
                            }

                            var data = item as ToDoList;
                            // Entries whose query is "0" open nothing.
                            if (data.query == "0")
                            {
                                this.ReleaseTapLock();
                                return;
                            }
                            IsRunning = false;
                            

                            // Opens the work-order list with an empty filter (every id 0, every
                            // text field empty, SRM "0") and passes the entry's Action as the last
                            // argument.
                            await Navigation.PushAsync(new WorkOrderListPage(new SearchSDTWO
                            {
                                Customer_ID = 0,
                                Project_ID = 0,
                                PWO_Status_ID = 0,
                                SiteA = "",
                                SiteB = "",
                                Supplier_ID = 0,
                                WO_Ref = "",
                                CategoryWO = "",
                                SRM = "0",
                                SR_Project_Site = ""
                            }, 0, data.Action));

                            
                            this.ReleaseTapLock();
                        }
                    }
                    );
            }
                
        }

        private bool _isRefreshing { get; set; }
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        #endregion

        #region Methods
        private async void populateToDoList()
        {
            
                // Set before any request so the view can show progress across all the sequential
                // calls.
                IsRunning = true;
                
                // Each load adds to its own collection, so a refresh during a load does not add
                // the same tasks twice to the list shown.
                var toDoList = _ToDoListInfo = new ObservableCollection<ToDoList>();
                toDoList.CollectionChanged += ContentCollectionChanged;


                // The order here sets the display order, because the loop below awaits each
                // request before starting the next and appends the results in turn.
                var actions = new List<string> { "Get_WORejectedBySupplier", "Get_NewMilestoneReceived", "Get_WOsNotSentToSubco", "Get_WOsWaitingSubco", "Get_WOsWithPendingMilestones", "Get_WO_RFS_Services_NOT_RFS_Status","Get_Documents_to_be_approved","Document_Uploaded_And_Not_Sent","Document_Recived_But_Not_Downloaded" };


                var json = await CountryServiceManger.ReadCountryProperties();
                
                // A request that failed (and was reported) gives null, which enables nothing.
                if(json != null && json.Contingency_Enabled)
                {
                    actions.Add("Get_WOsContingency");
                }
                
                // The optional actions go after the nine fixed ones, so when both flags are set
                // the loop makes eleven requests.
                if (json != null && json.IFB_Enabled)
                {
                    actions.Add("Get_WOSelfAssessmentRequest");
                }

                foreach (var action in actions)
                {
                        var jsonResult = await ToDoListServiceManager.ReadAllToDoList(action);
                        if (jsonResult == null)
                            continue;
                        
                        jsonResult.MyToDoList = AppResources.ResourceManager.GetString("ToDo_" + action.Replace('-', '_'));
                        toDoList.Add(jsonResult);
                }

                IsRunning = false;
        }
        #endregion


    }
}
