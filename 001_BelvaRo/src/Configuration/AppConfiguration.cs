using BelvaRo.DependencyServices.Global;
using Xamarin.Forms;

namespace BelvaRo.Configuration
{
    /// <summary>
    /// The app's fixed settings, and the device's own values as IGlobalMethods gives them.
    /// </summary>
    public static class AppConfiguration
    {
        public static string ApplicationId { get { return "BelvaRo.Subco"; } }

        /// <summary>
        /// The key shared with the server that signs the sign-in assertion (HS256).
        /// </summary>
        public static string SecureKey { get { return "BelvaRo-subco-field-app-assertion-key"; } }

        /// <summary>
        /// Dates as the server sends and expects them.
        /// </summary>
        public static string ServerDateFormat { get { return "yyyy-MM-dd"; } }

        public static string AppVersion { get { return Global.GetAppVersion(); } }
        public static int SDKVersion { get { return Global.GetSDKVersion(); } }
        public static string DeviceSerial { get { return Global.GetDeviceId(); } }
        public static string DeviceMAC { get { return Global.GetMacAddress(); } }
        public static string DeviceInfo { get { return Global.GetDeviceInfo(); } }
        public static string DeviceDateFormat { get { return Global.GetDeviceDateFormat(); } }

        static IGlobalMethods Global { get { return DependencyService.Get<IGlobalMethods>(); } }
    }
}
