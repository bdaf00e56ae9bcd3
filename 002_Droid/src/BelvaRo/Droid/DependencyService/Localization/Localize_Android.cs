using System.Globalization;
using System.Threading;
using BelvaRo.DependencyServices.Localization;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.Localization.Localize_Android))]

namespace BelvaRo.Droid.DependencyService.Localization
{
    /// <summary>
    /// The device's language for the app's texts and formats.
    /// </summary>
    public class Localize_Android : ILocalize
    {
        /// <summary>
        /// The culture of the device's locale (fr_FR becomes fr-FR); the language alone, or
        /// English, where .NET does not know the pair.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            var locale = Java.Util.Locale.Default;
            foreach (var name in new[] { locale.ToString().Replace("_", "-"), locale.Language, "en" })
            {
                try
                {
                    return new CultureInfo(name);
                }
                catch (CultureNotFoundException)
                {
                }
            }
            return CultureInfo.InvariantCulture;
        }

        public void SetLocale()
        {
            var culture = GetCurrentCultureInfo();
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
