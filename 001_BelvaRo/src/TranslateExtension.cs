/*
 * Looks up strings in the AppResources resource set for the culture that the platform ILocalize
 * service reports, either from XAML markup or from code.
 */
using BelvaRo.DependencyServices.Localization;
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelvaRo
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        /// <summary>
        /// Captured once per extension instance, when the XAML element is built.
        /// </summary>
        private readonly CultureInfo ci;

        public TranslateExtension()
        {
            ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                // A missing Text gives an empty string rather than null.
                return "";
            }

            string ResourceId = "BelvaRo.Resx.AppResources";
            var resourceManager = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            var translation = resourceManager.GetString(Text, ci);

            // A missing key falls back to the key text itself, so the key shows on screen.
            if (translation == null)
            {
                translation = Text; // DEBUG: its null because it cannot find the key.

            }

            return translation;
        }
    }

    public class Localize
    {
        private static readonly CultureInfo ci;

        /// <summary>
        /// The culture is read once for the life of the app, so later locale changes are not seen
        /// here.
        /// </summary>
        static Localize()
        {
            ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        /// <summary>
        /// Returns null for a missing key, unlike the markup extension.
        /// </summary>
        public static string GetString(string key, string comment)
        {
            string ResourceId = "BelvaRo.Resx.AppResources";
            var resourceManager = new ResourceManager(ResourceId, typeof(Localize).GetTypeInfo().Assembly);
            return resourceManager.GetString(key, ci);
        }
    }
}
