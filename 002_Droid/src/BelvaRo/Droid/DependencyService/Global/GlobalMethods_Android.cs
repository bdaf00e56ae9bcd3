using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Net.Wifi;
using Android.OS;
using Android.Provider;
using BelvaRo.DependencyServices.Global;
using Application = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.Global.GlobalMethods_Android))]

namespace BelvaRo.Droid.DependencyService.Global
{
    /// <summary>
    /// What the shared code asks of the device: its ids and facts, the app's version, closing the
    /// app, and keeping the stored password unreadable.
    /// </summary>
    public class GlobalMethods_Android : IGlobalMethods
    {
        private static Context AppContext
        {
            get { return Application.Context; }
        }

        public void CloseApplication()
        {
            Process.KillProcess(Process.MyPid());
        }

        public string GetDeviceId()
        {
            return Settings.Secure.GetString(AppContext.ContentResolver, Settings.Secure.AndroidId);
        }

        public string GetMacAddress()
        {
            var wifi = (WifiManager)AppContext.GetSystemService(Context.WifiService);
            return wifi.ConnectionInfo.MacAddress;
        }

        public string GetDeviceInfo()
        {
            return Build.Manufacturer + " " + Build.Model + " (Android " + Build.VERSION.Release + ")";
        }

        /// <summary>The device's date pattern in its locale's order, such as dd/MM/yyyy.</summary>
        public string GetDeviceDateFormat()
        {
            var order = Android.Text.Format.DateFormat.GetDateFormatOrder(AppContext);
            return string.Join("/", order.Select(part => part == 'y' ? "yyyy" : new string(part, 2)));
        }

        public string GetAppVersion()
        {
            return AppContext.PackageManager.GetPackageInfo(AppContext.PackageName, 0).VersionName;
        }

        public int GetSDKVersion()
        {
            return (int)Build.VERSION.SdkInt;
        }

        /// <summary>Android has no icon badge of its own to reset: nothing to do.</summary>
        public void ResetNotificationBadge()
        {
        }

        /// <summary>AES with a key derived from the device id; a random IV leads the Base64 text.</summary>
        public string Encrypt(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key();
                aes.GenerateIV();
                using (var encryptor = aes.CreateEncryptor())
                {
                    var plain = Encoding.UTF8.GetBytes(text);
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
                }
            }
        }

        /// <summary>The text that Encrypt was given.</summary>
        public string Decript(string text)
        {
            var data = Convert.FromBase64String(text);
            using (var aes = Aes.Create())
            {
                aes.Key = Key();
                aes.IV = data.Take(16).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
        }

        private byte[] Key()
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes("BelvaRo:" + GetDeviceId()));
            }
        }
    }
}
