using System.Globalization;

namespace BelvaRo.DependencyServices.Localization
{
    /// <summary>
    /// Localize interface.
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// Gets the current culture info.
        /// </summary>
        /// <returns>The current culture info.</returns>
        CultureInfo GetCurrentCultureInfo();
        /// <summary>
        /// Applies the platform's current culture to the app.
        /// </summary>
        void SetLocale();

    }
}
