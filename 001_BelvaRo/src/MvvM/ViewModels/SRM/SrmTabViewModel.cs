/*
 * Loads one SRM record, identified by PWOID, along with branch-wide lists of requesters,
 * recipients and plants, and exposes them as bindable properties for a tabbed page. The
 * constructor stores the ID and queues BindSRMInfo on the main thread. That method fetches the
 * record and the three lists in turn from SRMServiceManager, then selects the entry in each list
 * whose ID matches the record. Every property setter except PWOID's raises a change notification
 * so that bound views refresh. Four commands push detail pages, each given the same PWOID.
 */
using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.SRM;
using BelvaRo.MvvM.Views.SRM;
using BelvaRo.ServiceManager;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.SRM
{
    public class SrmTabViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Backing fields, each written only through its property setter so that the change
        /// notification is always raised.
        /// </summary>
        private ReceiveSrmInfo _SrmInfo;
        private List<PickerDictionary> _Requesters;
        private List<PickerDictionary> _Recipients;
        private List<PickerDictionary> _Plants;
        private PickerDictionary _selectedPlant;
        private PickerDictionary _selectedRecipient;
        private PickerDictionary _selectedRequester;
        #endregion
        #region Properties
        /// <summary>
        /// Set by the constructor and read by the navigation commands when they run, so a later
        /// change sends them to a different record; it raises no change notification.
        /// </summary>
        public int PWOID { get; set; }

        public ReceiveSrmInfo SrmInfo
        {
            get { return _SrmInfo; }
            set
            {
                _SrmInfo = value;
                RaisePropertyChanged(() => SrmInfo);
            }
        }

        public List<PickerDictionary> Requesters
        {
            get { return _Requesters; }
            set
            {
                _Requesters = value;
                RaisePropertyChanged(() => Requesters);
            }
        }

        public List<PickerDictionary> Recipients
        {
            get { return _Recipients; }
            set
            {
                _Recipients = value;
                RaisePropertyChanged(() => Recipients);
            }
        }

        public List<PickerDictionary> Plants
        {
            get { return _Plants; }
            set
            {
                _Plants = value;
                RaisePropertyChanged(() => Plants);
            }
        }
        
        /// <summary>
        /// The selection properties hold entries taken from Plants, Recipients and Requesters by
        /// BindSRMInfo, and stay null when no entry's ID matches the loaded record.
        /// </summary>
        public PickerDictionary selectedPlant
        {
            get { return _selectedPlant; }
            set
            {
                _selectedPlant = value;
                RaisePropertyChanged(() => selectedPlant);
            }
        }
        public PickerDictionary selectedRecipient
        {
            get { return _selectedRecipient; }
            set
            {
                _selectedRecipient = value;
                RaisePropertyChanged(() => selectedRecipient);
            }
        }
        public PickerDictionary selectedRequester
        {
            get { return _selectedRequester; }
            set
            {
                _selectedRequester = value;
                RaisePropertyChanged(() => selectedRequester);
            }
        }

        /// <summary>
        /// Each read of this getter builds a new Command, and its lambda reads PWOID when it
        /// executes, not when the Command is built; the three commands below follow the same
        /// pattern.
        /// </summary>
        public Command PoInfoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PushAsync(new PoInfoPage(PWOID));
                });
            }
        }


        public Command ComparePOCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PushAsync(new ComparePoPage(PWOID));
                });
            }
        }

        public Command SCLIsInfoCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PushAsync(new SCLIsInfoPage(PWOID));
                });
            }
        }

        public Command TransactionHistoryCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PushAsync(new TransactionHistoryPage(PWOID));
                });
            }
        }

        #endregion
        public SrmTabViewModel(int pWOID)
        {
            PWOID = pWOID;
            // The load runs on the main thread after the constructor returns; every list and
            // selection stays null until BindSRMInfo finishes.
            Device.BeginInvokeOnMainThread(async () => { await BindSRMInfo(); });
        }

        async Task BindSRMInfo()
        {
            // CurrentLoginBranch must hold an integer; int.Parse throws on null or non-numeric
            // text, before the page is marked busy.
            var BranchId = int.Parse(Authentication.CurrentUser.CurrentLoginBranch);
            IsBusy = true;
            // The four requests run one after another, each awaited before the next starts, and
            // bound views see each property change as soon as its request completes; the lists
            // depend only on the branch, while the selections below need SrmInfo.
            SrmInfo = await SRMServiceManager.GetSRMInfo(PWOID);
            Requesters = await SRMServiceManager.GetRequesters(BranchId);
            Recipients = await SRMServiceManager.GetRecipients(BranchId);
            Plants = await SRMServiceManager.GetPlants(BranchId);
            // Selection happens only after all three lists are assigned, so a picker that binds
            // both items and selection already has its items when the selection is raised. A
            // failed request (already reported) gives null, which selects nothing.
            selectedPlant = Plants?.Where(w => w.ID == SrmInfo?.SR_Plants_ID).FirstOrDefault();
            selectedRequester = Requesters?.Where(w => w.ID == SrmInfo?.RequesterID).FirstOrDefault();
            selectedRecipient = Recipients?.Where(w => w.ID == SrmInfo?.RecipientID).FirstOrDefault();
            // An exception above (a branch that is not a number) skips this line.
            IsBusy = false;
        }

    }
}
