using BelvaRo.Extensions;
using GalaSoft.MvvmLight;
using Xamarin.Forms;

namespace BelvaRo.Base
{
    /// <summary>
    /// Base of every view model: busy state, the page's navigation (and in StaticNavigation that of
    /// the page on screen, for view models reached without their page), the tap lock, and the
    /// page's lifecycle.
    /// </summary>
    public class BaseViewModel : ViewModelBase, ITapLockMixin
    {
        bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Set by the page.
        /// </summary>
        public INavigation Navigation { get; set; }

        /// <summary>
        /// Set by the page on screen as it appears.
        /// </summary>
        public static INavigation StaticNavigation { get; set; }

        public TapLockMixinVars TapLockMixinVars { get; set; }

        public virtual void OnAppearing()
        {
        }

        public virtual void OnDisappearing()
        {
        }

        /// <summary>
        /// True keeps the page; false lets the platform go back.
        /// </summary>
        public virtual bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
