// Stand-in for the Xamarin.Forms Android platform's FormsApplicationActivity: LoadApplication
// hands the app to the console screen, which shows its pages (platform-enabled, so their dialogs
// are delivered), raises their lifecycle and starts the app.
using Android.StandIn;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            Screen.Load(this, application);
        }
    }
}
