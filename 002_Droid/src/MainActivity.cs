using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms;

namespace BelvaRo.Droid
{
    /// <summary>
    /// The app's only activity: starts Xamarin.Forms and the dialogs, then loads the shared app.
    /// </summary>
    [Activity(Label = "BelvaRo", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsApplicationActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // An exception nothing else handled goes to the app's "CRM" report: "Invalid User."
            // sends the user back to the login page, anything else is logged.
            AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
            {
                args.Handled = true;
                MessagingCenter.Send<object>(args.Exception, "CRM");
            };

            global::Xamarin.Forms.Forms.Init(this, bundle);
            UserDialogs.Init(this);
            LoadApplication(new App());
        }
    }
}
