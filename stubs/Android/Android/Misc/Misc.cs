// Stand-in for small parts of Xamarin.Android: Android.Util.Log (written to the device folder's
// logcat.txt), Android.Graphics.Color, Android.Net.Uri, Android.Net.Wifi (the device's MAC
// address), Android.Provider.Settings.Secure (the device id) and Android.Text.Format.DateFormat
// (the order of day, month and year in the device's locale), and Android.Runtime.AndroidEnvironment
// (the app's last word on an exception that the main thread did not handle).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            StandInDevice.Log("D", tag, msg);
            return 0;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;

        private Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Blue
        {
            get { return new Color(unchecked((int)0xFF0000FF)); }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + file.AbsolutePath);
        }

        public override string ToString()
        {
            return text;
        }
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public WifiInfo ConnectionInfo
        {
            get { return new WifiInfo(); }
        }
    }

    public class WifiInfo : Java.Lang.Object
    {
        /// <summary>The device's MAC address, made up on first use and kept in the device folder.</summary>
        public string MacAddress
        {
            get
            {
                return StandInDevice.Fact("mac_address", () =>
                {
                    var bytes = new byte[6];
                    new System.Random().NextBytes(bytes);
                    bytes[0] = (byte)((bytes[0] & 0xFC) | 0x02);
                    return string.Join(":", bytes.Select(b => b.ToString("x2")));
                });
            }
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>The device's settings; android_id is made up on first use and kept.</summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }
                return StandInDevice.Fact(AndroidId, () => Guid.NewGuid().ToString("N").Substring(0, 16));
            }
        }
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        /// <summary>'d', 'M' and 'y' in the order the device's locale writes a date.</summary>
        public static char[] GetDateFormatOrder(Context context)
        {
            var locale = Java.Util.Locale.Default;
            CultureInfo culture;
            try
            {
                culture = new CultureInfo(locale.Language + (locale.Country.Length > 0 ? "-" + locale.Country : string.Empty));
            }
            catch (CultureNotFoundException)
            {
                culture = new CultureInfo("en-US");
            }
            var pattern = culture.DateTimeFormat.ShortDatePattern;
            return new[] { 'd', 'M', 'y' }.OrderBy(c => pattern.IndexOf(c)).ToArray();
        }
    }
}

namespace Android.Runtime
{
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>True when the app handled the exception; otherwise the app crashes.</summary>
        internal static bool Raise(Exception exception)
        {
            var args = new RaiseThrowableEventArgs(exception);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }
}
