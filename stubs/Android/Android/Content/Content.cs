// Stand-in for Android.Content of Xamarin.Android: Context (system services, starting services and
// activities, the app's files folder and package), Intent, ContentResolver and the package manager
// that reads the app's AndroidManifest.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Net.Wifi;
using Android.StandIn;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string WifiService = "wifi";

        public Java.IO.File FilesDir
        {
            get { return new Java.IO.File(StandInDevice.FilesDir); }
        }

        public string PackageName
        {
            get { return Manifest.Read().Attribute("package")?.Value; }
        }

        public PackageManager PackageManager
        {
            get { return new PackageManager(); }
        }

        public ContentResolver ContentResolver
        {
            get { return new ContentResolver(); }
        }

        /// <summary>
        /// Only the notification and wifi names give a service here, and any other name gives null,
        /// whereas Android also hands out other system services, such as the connectivity or alarm
        /// services.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService:
                    return NotificationManager.Instance;
                case WifiService:
                    return new WifiManager();
                default:
                    return null;
            }
        }

        /// <summary>Runs an IntentService's OnHandleIntent on a worker thread, as the device does.</summary>
        public void StartService(Intent service)
        {
            var instance = (Service)Activator.CreateInstance(service.Component);
            if (instance is IntentService intentService)
            {
                Services.Start(() => intentService.HandleIntent(service));
            }
        }

        /// <summary>A view intent opens its data in the device's viewer: the screen shows what.</summary>
        public void StartActivity(Intent intent)
        {
            // Any intent that is not a view intent with data is dropped without error, where
            // Android would start the matching activity or throw ActivityNotFoundException.
            if (intent.Action != Intent.ActionView || intent.Data == null)
            {
                return;
            }
            var uri = intent.Data.ToString();
            if (uri.StartsWith("file://", StringComparison.Ordinal) && StandInDevice.SdkInt >= 24)
            {
                throw new InvalidOperationException("FileUriExposedException: " + uri + " exposed beyond app through Intent.getData()");
            }
            var file = Android.Support.V4.Content.FileProvider.FileFor(intent.Data);
            Screen.Note("Opened: " + (file ?? uri) + (intent.Type != null ? " (" + intent.Type + ")" : string.Empty));
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        internal Type Component { get; }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return extras.TryGetValue(name, out var value) ? value : null;
        }

        public void RemoveExtra(string name)
        {
            extras.Remove(name);
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        /// <summary>
        /// The flags are not kept on the intent, unlike Android, which ORs them into the intent's
        /// flags.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            return this;
        }
    }

    /// <summary>The app's AndroidManifest.xml, next to the app's assemblies.</summary>
    internal static class Manifest
    {
        public static XElement Read()
        {
            var folders = new[] { AppContext.BaseDirectory, Path.GetDirectoryName(Screen.ActivityType?.Assembly.Location ?? string.Empty) };
            var path = folders.Where(f => !string.IsNullOrEmpty(f)).Select(f => Path.Combine(f, "AndroidManifest.xml")).FirstOrDefault(File.Exists);
            if (path == null)
            {
                throw new FileNotFoundException("AndroidManifest.xml is not next to the app");
            }
            return XDocument.Load(path).Root;
        }
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        private static readonly System.Xml.Linq.XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Manifest.Read();
            // Only the app's own package is found; on Android any installed package is found, and
            // a missing one throws PackageManager.NameNotFoundException rather than
            // InvalidOperationException.
            if (manifest.Attribute("package")?.Value != packageName)
            {
                throw new InvalidOperationException("NameNotFoundException: " + packageName);
            }
            return new PackageInfo { VersionName = manifest.Attribute(AndroidNs + "versionName")?.Value };
        }
    }
}
