// Stand-in for Android.App of Xamarin.Android: the manifest attributes, Activity, Service,
// IntentService, the app context, PendingIntent, and the NotificationManager that shows
// notifications on the console screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Android.App
{
    /// <summary>
    /// Android's Activity doesn't take this attribute type; it runs the same type from
    /// Xamarin.Android's namespace, so code that reads this type won't find the one on a real app.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public class Activity : ContextWrapper
    {
        /// <summary>
        /// The body is empty, so an override that never calls base.OnCreate goes on running;
        /// Android throws SuperNotCalledException for that.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Create(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        /// <summary>Closes the activity; it is the app's only one, so the program ends.</summary>
        public void Finish()
        {
            Screen.EndProgram("the activity finished");
        }
    }

    /// <summary>The app's process-wide context.</summary>
    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
    }

    public class Service : ContextWrapper
    {
    }

    public abstract class IntentService : Service
    {
        protected abstract void OnHandleIntent(Intent intent);

        internal void HandleIntent(Intent intent)
        {
            OnHandleIntent(intent);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x8000000
    }

    public class PendingIntent : Java.Lang.Object
    {
        private readonly Context context;
        private readonly Intent intent;

        private PendingIntent(Context context, Intent intent)
        {
            this.context = context;
            this.intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // requestCode and flags are ignored, so each call gives a separate PendingIntent over
            // its own intent; on Android, CancelCurrent or UpdateCurrent act on an existing
            // matching PendingIntent, and requestCode tells matching ones apart.
            return new PendingIntent(context, intent);
        }

        /// <summary>What the device does when the user taps a notification with this intent.</summary>
        internal void Send()
        {
            context.StartActivity(intent);
        }
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title { get; set; }
        internal string Text { get; set; }
        internal bool AutoCancel { get; set; }
        internal bool InProgress { get; set; }
        internal PendingIntent ContentIntent { get; set; }
    }

    /// <summary>The notification tray: the console screen shows what it holds.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        private readonly List<KeyValuePair<int, Notification>> shown = new List<KeyValuePair<int, Notification>>();

        public void Notify(int id, Notification notification)
        {
            lock (shown)
            {
                shown.RemoveAll(n => n.Key == id);
                shown.Add(new KeyValuePair<int, Notification>(id, notification));
            }
        }

        public void Cancel(int id)
        {
            lock (shown)
            {
                shown.RemoveAll(n => n.Key == id);
            }
        }

        internal static List<KeyValuePair<int, Notification>> Shown()
        {
            lock (Instance.shown)
            {
                return Instance.shown.ToList();
            }
        }
    }
}
