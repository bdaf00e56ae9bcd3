/*
 * Loads the country and branch entries for a settings screen, preselects the user's current login
 * branch, and lets the user switch branches or make the selected one the default. The constructor
 * starts the fetch without waiting for it, so Countries and SelectedBranch fill in later through
 * property-change notifications. Picking an entry writes its branch, country and branch name onto
 * the stored current user. SetDefault sends the selected branch ID to the country service and
 * shows the result as an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BelvaRo.MvvM.Models.Country;
using BelvaRo.ServiceManager;
using BelvaRo.Resx;
using BelvaRo.Base;

namespace BelvaRo.MvvM.ViewModels.Country
{
    public class CountrySettingViewModel : BaseViewModel
    {
        List<MvvM.Models.Country.CountryDictionary> _Countries;
        public List<MvvM.Models.Country.CountryDictionary> Countries
        {
            get { return _Countries; }
            set { _Countries = value; RaisePropertyChanged(() => Countries); }
        }

        CountryDictionary _selectedBranch;
        public CountryDictionary SelectedBranch
        {
            get { return _selectedBranch; }
            // Also raises HasChanges, because that property is computed from SelectedBranch and
            // has no setter of its own.
            set { _selectedBranch = value; RaisePropertyChanged(() => SelectedBranch); RaisePropertyChanged(() => HasChanges); }
        }

        bool _HasChanges;
        public bool HasChanges
        {
            // True whenever any branch is selected, including the one restored from the stored
            // user at load.
            get { return SelectedBranch != null; }
        }

        String _ErrorMessage;
        public String ErrorMessage
        {
            get { return _ErrorMessage; }
            set { _ErrorMessage = value; RaisePropertyChanged(() => ErrorMessage); }
        }

        public Command SelectCountryCommand
        {
            get
            {
                return new Command(async Arg =>
                {
                    SelectedBranch = Arg as CountryDictionary;
                    // Only the first stored current-user record is updated, and each ID is saved
                    // as a string.
                    OfflineManager.CurrentUserRepository repo = new OfflineManager.CurrentUserRepository();
                    var user = repo.GetFirstOrDefault();
                    user.CurrentLoginBranch = SelectedBranch.Branch_ID.ToString();
                    user.CurrentLoginCountry = SelectedBranch.Country_ID.ToString();
                    user.CurrentLoginBranchName = SelectedBranch.Branch_Name.ToString();
                    await repo.editDataAsync(user);
                });
            }
        }

        public Command SetDefault
        {
            get { return new Command(async () =>
                {
                    // The service call runs on a thread-pool task, and IsBusy is set around the
                    // awaited call so bound busy indicators show while it is pending.
                    await Task.Run(async () =>
                    {
                        string BranchId = SelectedBranch.Branch_ID.ToString();
                        IsBusy = true;
                        var response = await CountryServiceManger.SetCountryDefault(BranchId);
                        IsBusy = false;
                        // On success a localized confirmation is shown; otherwise the service's
                        // own error text is shown.
                        if (response.IsSuccess)
                        {
                            App.DisplayAlert(AppResources.CountrySetting_SuccessSetDefault);
                        }
                        else
                        {
                            App.DisplayAlert(response.ErrorMessage);
                        }
                    });
                });
            }
        }

        async void GetCountriesAsync()
        {
            await Task.Run(async () =>
                {
                    IsBusy = true;
                    var result = await CountryServiceManger.GetCountries();
                    IsBusy = false;
                    // A null or empty ErrorMessage on the result counts as success.
                    if (String.IsNullOrEmpty(result.ErrorMessage))
                    {
                        Countries = result.Countries;
                        // The login branch is stored as a string and parsed back to an int to
                        // compare with Branch_ID; for example, "12" selects the entry whose
                        // Branch_ID is 12, or null if no entry matches.
                        int BranchId = int.Parse(Authentication.CurrentUser.CurrentLoginBranch);
                        SelectedBranch = Countries.Where(w => w.Branch_ID == BranchId).FirstOrDefault();
                    }
                    else
                    {
                        ErrorMessage = result.ErrorMessage;
                    }
                });
        }

        public CountrySettingViewModel()
        {
            // Not awaited, so the constructor returns before the countries arrive.
            GetCountriesAsync();
        }
    }
}
