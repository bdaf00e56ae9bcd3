// Stand-in for the Android.Gms.Gcm push messaging binding: GcmListenerService (the console
// screen's "push" command delivers a message to the app's subclass) and InstanceID (the device's
// push token, made up on first use and kept in the device folder).
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Android.Gms.Gcm
{
    public class GcmListenerService : Service
    {
        public virtual void OnMessageReceived(string from, Bundle data)
        {
        }
    }
}

namespace Android.Gms.Gcm.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        public static InstanceID GetInstance(Context context)
        {
            return new InstanceID();
        }

        /// <summary>The push token; as on the device, it must not be asked for on the main thread.</summary>
        public string GetToken(string authorizedEntity, string scope, Bundle extras)
        {
            if (Screen.IsMainThread)
            {
                throw new InvalidOperationException("MAIN_THREAD: GetToken must not be called on the main thread");
            }
            return StandInDevice.Fact("push_token", () => "token-" + Guid.NewGuid().ToString("N"));
        }
    }
}
