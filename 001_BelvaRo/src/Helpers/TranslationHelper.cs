using BelvaRo.DependencyServices.Localization;
using BelvaRo.Resx;
using Xamarin.Forms;

namespace BelvaRo.Helpers
{
    public static class TranslationHelper
    {
        /// <summary>
        /// The AppResources text of the key in the device's culture, or the key itself when it has
        /// none.
        /// </summary>
        public static string Translate(string key)
        {
            return AppResources.ResourceManager.GetString(key, DependencyService.Get<ILocalize>().GetCurrentCultureInfo()) ?? key;
        }
    }
}
