/*
 * Backs a page that adds a quantity of one selected additional item against the PWOID passed in.
 * The constructor copies display fields from the selected item and starts loading the picker list
 * for that PWOID without awaiting it. The add command checks connectivity, the quantity and the
 * picker choice, then sends them with the item's pricing fields to AdditionalItemsServiceManger.
 * It shows an alert with the outcome and pops the page when the service answers "done". Both
 * commands go through the tap-lock mixin, so overlapping taps do not run an action twice.
 */
using BelvaRo.Base;
using BelvaRo.Extensions;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.AdditionalItems;
using BelvaRo.Resx;
using BelvaRo.ServiceManager;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.AdditionalItems
{
    /// <summary>
    /// Implements ITapLockMixin; TapLockMixinVars carries the state that the AcquireTapLock and
    /// ReleaseTapLock extension calls work on.
    /// </summary>
    public class AddAdditionalItemsViewModel : BaseViewModel, ITapLockMixin
    {
        #region backing fields

        /// <summary>
        /// Item picked on the previous screen; its DecimalPlaceRnd, Price, Service_LSY_ID and
        /// Service_LSY_Company_ID go unchanged into the insert call.
        /// </summary>
        private SearchAdditionalItems _SearchAdditionalItems;
        private string _Item_Code;
        private string _Item_Type;
        private string _Currency_Name;

        /// <summary>
        /// Kept as text from the entry field and checked only for being non-empty and not exactly
        /// "0", so values such as "00" reach the service as typed.
        /// </summary>
        private string _Quantity;
     
    #endregion

    #region properties
        public TapLockMixinVars TapLockMixinVars { get; set; }

      
        public SearchAdditionalItems SearchAdditionalItems
        {
            get
            {
                return _SearchAdditionalItems;
            }

            set
            {
                _SearchAdditionalItems = value;
                RaisePropertyChanged(() => SearchAdditionalItems);
            }
        }
        public string Item_Code
        {
            get
            {
                return _Item_Code;
            }

            set
            {
                _Item_Code = value;
                RaisePropertyChanged(() => Item_Code);
            }
        }
        public string Item_Type
        {
            get
            {
                return _Item_Type;
            }

            set
            {
                _Item_Type = value;
                RaisePropertyChanged(() => Item_Type);
            }
        }
        public string Currency_Name
        {
            get
            {
                return _Currency_Name;
            }

            set
            {
                _Currency_Name = value;
                RaisePropertyChanged(() => Currency_Name);
            }
        }
        public string Quantity
        {
            get
            {
                return _Quantity;
            }

            set
            {
                _Quantity = value;
                RaisePropertyChanged(() => Quantity);
            }
        }
        /// <summary>
        /// Filled when the service call started in the constructor completes; the change
        /// notification lets a bound picker show items that arrive after the page is already
        /// displayed.
        /// </summary>
        List<QuantityWBSEAdditionalItems> _PickerDataWorkFolder_Name { set; get; }
        public List<QuantityWBSEAdditionalItems> PickerDataWorkFolder_Name
        {
            get { return _PickerDataWorkFolder_Name; }
            set
            {
                _PickerDataWorkFolder_Name = value;
                RaisePropertyChanged(() => PickerDataWorkFolder_Name);
            }
        }

        /// <summary>
        /// Stays null until the user picks an entry, and the insert is refused while it is null.
        /// </summary>
        QuantityWBSEAdditionalItems _SelectPickerDataWorkFolder_Name { set; get; }
        public QuantityWBSEAdditionalItems SelectPickerDataWorkFolder_Name
        {
            get { return _SelectPickerDataWorkFolder_Name; }
            set
            {
                _SelectPickerDataWorkFolder_Name = value;
                RaisePropertyChanged(() => SelectPickerDataWorkFolder_Name);
            }
        }

        public string PWOID
        {
            get
            {
                return _PWOID;
            }

            set
            {
                _PWOID = value;
                RaisePropertyChanged(() => PWOID);
            }
        }
        #endregion

        /// <summary>
        /// Each read of this property builds a new Command around the same insert logic.
        /// </summary>
        public Command AddAdditionalItems_Command
        {
            get
            {
                return new Command(async () =>
                {

                    // The insert only starts when AcquireTapLock returns true, and the lock is
                    // held across the whole awaited insert, alerts included.
                    if (this.AcquireTapLock())
                    {
                        await InsertAdditionalItemQuantity();
                        this.ReleaseTapLock();
                    }

                });
            }
        }

        public Command ClearSearchAdditionalItems_Command
        {
            get
            {
                return new Command(() =>
                {

                    if (this.AcquireTapLock())
                    {
                        // BackCancul is async void and is not awaited, so the lock is released as
                        // soon as the pop has started rather than when it ends.
                        BackCancul();
                        this.ReleaseTapLock();
                    }

                });
            }
        }

        async void BackCancul()
        {
          
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Checks run in a fixed order: connectivity first, then a non-empty quantity with a chosen
        /// picker entry, then a quantity other than "0". Each failed check shows its own alert and
        /// skips the service call. The returned value is 0 on every path.
        /// </summary>
        private async Task<int> InsertAdditionalItemQuantity()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                if (!string.IsNullOrEmpty(Quantity) && SelectPickerDataWorkFolder_Name != null)
                {
                    if (Quantity != "0")
                    {
                        // IsBusy is raised only around the service call, not around the alerts
                        // that follow.
                        IsBusy = true;
                        string results = await AdditionalItemsServiceManger.InsertQty_AdditionalItems(PWOID, Quantity, SelectPickerDataWorkFolder_Name.WorkFolder_ID, SearchAdditionalItems.DecimalPlaceRnd, SearchAdditionalItems.Price, SearchAdditionalItems.Service_LSY_ID, SearchAdditionalItems.Service_LSY_Company_ID);
                        IsBusy = false;
                        // Success is any casing of "done"; every other reply is shown to the user
                        // verbatim as the alert message.
                        if (results.ToLower() == "done")
                        {

                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.Success, AppResources.OK);
                            // The page is popped only after the user dismisses the success alert.
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, results, AppResources.OK);
                        }
                    }

                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.quantityAdditionalItems, AppResources.OK);
                    }

                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.ValidationContingency, AppResources.OK);

                }
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);

            }
                  
            return 0;

        }
        /// <summary>
        /// Async void and started from the constructor, so construction returns before the list
        /// arrives, and PickerDataWorkFolder_Name stays unset while offline.
        /// </summary>
        private async void AdditionalItemsSelectWBSE(string PWO_ID)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                IsBusy = true;
                PickerDataWorkFolder_Name = await AdditionalItemsServiceManger.QuantityWBSEAdditionalItems(PWO_ID);
                IsBusy = false;
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.ATLASMessage, AppResources.NoInternetConnection, AppResources.OK);

            }

        }

        #region push navigation

        /// <summary>
        /// Starts as an empty string and is replaced through PWOID in the constructor.
        /// </summary>
        private string _PWOID = "";

        #endregion

        /// <summary>
        /// SearchAdditionalItemsSelected must not be null, because its properties are read right
        /// after it is stored.
        /// </summary>
        public AddAdditionalItemsViewModel(SearchAdditionalItems SearchAdditionalItemsSelected, string PWO_ID)
        {
            SearchAdditionalItems = SearchAdditionalItemsSelected;
            PWOID = PWO_ID;
            Item_Code = SearchAdditionalItemsSelected.Service_LSY_Code;
            Item_Type = SearchAdditionalItemsSelected.Service_LSY_Type_Name;
            Currency_Name=SearchAdditionalItemsSelected.Currency_Name;
            // Runs last, after PWOID is set, and is not awaited.
            AdditionalItemsSelectWBSE(PWO_ID);

        }
    }
}
