using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Gcm.Iid;
using Android.Support.V4.App;
using Android.Util;
using BelvaRo.Authentication;
using BelvaRo.DependencyServices.Notification;
using BelvaRo.Droid.DependencyService.FileBrowser;
using BelvaRo.ServiceManager;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.Notification.Notification_Android))]

namespace BelvaRo.Droid.DependencyService.Notification
{
    /// <summary>
    /// Push registration (the device's push token goes to the server) and the app's own
    /// notifications in the device's tray.
    /// </summary>
    public class Notification_Android : INotification
    {
        /// <summary>The sender the push token is asked for.</summary>
        private const string PushSenderId = "belvaro-push";

        /// <summary>The notification icon, which MyGcmListenerService's messages show too.</summary>
        internal const int NotificationIcon = 2131099728;

        private static NotificationManager Manager
        {
            get { return (NotificationManager)Application.Context.GetSystemService(Context.NotificationService); }
        }

        /// <summary>Asks for the push token off the main thread, as the device requires, then sends it to the server.</summary>
        public async void RegisterRemoteNotification()
        {
            try
            {
                var token = await Task.Run(() => InstanceID.GetInstance(Application.Context).GetToken(PushSenderId, "GCM", null));
                await NotificationServiceManager.UpdateUserGCM_Token(CurrentUser.UserId, token, BelvaRo.Enums.Platform.Android);
            }
            catch (Exception ex)
            {
                Log.Debug("Notification_Android", "Push registration failed: " + ex.Message);
            }
        }

        /// <summary>A notification with that number; a download in progress shows a running progress bar.</summary>
        public void LocalNotification(string Title, string Message, int NotifyNum, bool IsDwonload = false)
        {
            var builder = Builder(Title, Message).SetAutoCancel(!IsDwonload);
            if (IsDwonload)
            {
                builder.SetProgress(0, 0, true);
            }
            Manager.Notify(NotifyNum, builder.Build());
        }

        /// <summary>A notification with that number that opens the file at URL when tapped.</summary>
        public void LocalNotification(string Title, string Message, int NotifyNum, string URL)
        {
            var open = PendingIntent.GetActivity(Application.Context, NotifyNum, FileBrowser_Android.ViewIntent(new Java.IO.File(URL)), PendingIntentFlags.UpdateCurrent);
            Manager.Notify(NotifyNum, Builder(Title, Message).SetAutoCancel(true).SetContentIntent(open).Build());
        }

        public void CancelLocalNotification(int NotifyNum)
        {
            Manager.Cancel(NotifyNum);
        }

        private static NotificationCompat.Builder Builder(string title, string message)
        {
            return new NotificationCompat.Builder(Application.Context)
                .SetSmallIcon(NotificationIcon)
                .SetContentTitle(title)
                .SetContentText(message);
        }
    }
}
