// Stand-in for the Plugin.Connectivity package (not served): the device is connected until the
// console screen's "offline" command (or a test) says otherwise; each change raises
// ConnectivityChanged.
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : System.EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public class CrossConnectivity : IConnectivity
    {
        private static readonly CrossConnectivity current = new CrossConnectivity();
        private bool isConnected = true;

        public static IConnectivity Current { get { return current; } }

        public bool IsConnected { get { return isConnected; } }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        /// <summary>Switches the device on or off line, raising ConnectivityChanged on a change.</summary>
        public static void SetConnected(bool connected)
        {
            if (current.isConnected == connected)
            {
                return;
            }
            current.isConnected = connected;
            current.ConnectivityChanged?.Invoke(current, new ConnectivityChangedEventArgs { IsConnected = connected });
        }
    }
}
