/*
 * Opens the device's map app at the given coordinates, which are passed through as text.
 */
using Android.App;
using Android.Content;
using BelvaRo.DependencyServices.Maps;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.Maps.SiteMapping_Android))]

namespace BelvaRo.Droid.DependencyService.Maps
{
    /// <summary>Shows a site in the device's map app.</summary>
    public class SiteMapping_Android : ISiteMapping
    {
        public void ShowOnMap(string latitude, string longitude)
        {
            var place = latitude + "," + longitude;
            // Because the same point is used as location and query, a map app pins it: 48.85 and
            // 2.35 give geo:48.85,2.35?q=48.85,2.35.
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("geo:" + place + "?q=" + place));
            // Android requires NewTask when an activity is started from the application context
            // rather than from an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}
