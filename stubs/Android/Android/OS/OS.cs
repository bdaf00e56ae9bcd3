// Stand-in for Android.OS of Xamarin.Android: Bundle, Build (the device's API level is settable:
// env ANDROID_SDK_INT, default 28), Environment (public folders under the device folder) and
// Process (KillProcess ends the program).
using System.Collections.Generic;
using System.IO;
using Android.StandIn;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal void PutString(string key, string value)
        {
            values[key] = value;
        }

        public string GetString(string key)
        {
            return values.TryGetValue(key, out var value) ? value : null;
        }
    }

    /// <summary>Android's API levels: the one the app names; any level is a value.</summary>
    public enum BuildVersionCodes
    {
        N = 24
    }

    public static class Build
    {
        public static string Manufacturer
        {
            get { return "StandIn"; }
        }

        public static string Model
        {
            get { return "Console"; }
        }

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt
            {
                get { return (BuildVersionCodes)StandInDevice.SdkInt; }
            }

            /// <summary>The Android release that goes with the API level.</summary>
            public static string Release
            {
                get
                {
                    var releases = new Dictionary<int, string>
                    {
                        [14] = "4.0", [15] = "4.0.3", [16] = "4.1", [17] = "4.2", [18] = "4.3", [19] = "4.4", [20] = "4.4W",
                        [21] = "5.0", [22] = "5.1", [23] = "6.0", [24] = "7.0", [25] = "7.1", [26] = "8.0", [27] = "8.1",
                        [28] = "9", [29] = "10", [30] = "11", [31] = "12", [32] = "12L", [33] = "13", [34] = "14"
                    };
                    return releases.TryGetValue(StandInDevice.SdkInt, out var release) ? release : StandInDevice.SdkInt.ToString();
                }
            }
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";

        /// <summary>A public folder of the device's external storage (device folder/sdcard/TYPE).</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(StandInDevice.ExternalStorage, type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public static class Process
    {
        public static int MyPid()
        {
            return System.Environment.ProcessId;
        }

        /// <summary>Ends the program (under tests: the screen stops and records that it ended).</summary>
        public static void KillProcess(int pid)
        {
            Screen.EndProgram("the process was killed");
        }
    }
}
