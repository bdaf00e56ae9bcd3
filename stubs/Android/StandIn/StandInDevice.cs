// Part of the device stand-in: the device folder (env ANDROID_DEVICE_DIR, else
// ~/.belvaro-device) with the app's private files (data/files), external storage (sdcard), the
// device's facts (device.properties: ids made up on first use) and its log (logcat.txt); and the
// device's API level (env ANDROID_SDK_INT, default 28).
using System;
using System.IO;
using System.Linq;

namespace Android.StandIn
{
    public static class StandInDevice
    {
        private static readonly object Gate = new object();
        private static string folder;
        private static int? sdkInt;

        /// <summary>The device's disk. Set it, or env ANDROID_DEVICE_DIR, before the app starts.</summary>
        public static string Folder
        {
            get
            {
                return folder
                    ?? NonEmpty(System.Environment.GetEnvironmentVariable("ANDROID_DEVICE_DIR"))
                    ?? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".belvaro-device");
            }
            set { folder = value; }
        }

        /// <summary>The device's API level. Set it, or env ANDROID_SDK_INT; 28 otherwise.</summary>
        public static int SdkInt
        {
            get { return sdkInt ?? (int.TryParse(System.Environment.GetEnvironmentVariable("ANDROID_SDK_INT"), out var level) ? level : 28); }
            set { sdkInt = value; }
        }

        /// <summary>The app's private files folder (Context.FilesDir).</summary>
        public static string FilesDir
        {
            get { return MakeFolder(Path.Combine(Folder, "data", "files")); }
        }

        /// <summary>The device's external storage, holding its public folders (Download, ...).</summary>
        public static string ExternalStorage
        {
            get { return MakeFolder(Path.Combine(Folder, "sdcard")); }
        }

        /// <summary>A fact about the device (its id, push token, ...), made on first use and kept.</summary>
        public static string Fact(string name, Func<string> create)
        {
            lock (Gate)
            {
                var path = Path.Combine(MakeFolder(Folder), "device.properties");
                var lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                var line = lines.FirstOrDefault(l => l.StartsWith(name + "=", StringComparison.Ordinal));
                if (line != null)
                {
                    return line.Substring(name.Length + 1);
                }
                var value = create();
                File.AppendAllLines(path, new[] { name + "=" + value });
                return value;
            }
        }

        internal static void Log(string level, string tag, string message)
        {
            lock (Gate)
            {
                File.AppendAllText(Path.Combine(MakeFolder(Folder), "logcat.txt"),
                    DateTime.Now.ToString("MM-dd HH:mm:ss.fff") + " " + level + "/" + tag + ": " + message + "\n");
            }
        }

        private static string MakeFolder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        private static string NonEmpty(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
