// Stand-in for Plugin.Connectivity (CrossConnectivity.Current.IsConnected).
// NETWORK_OFFLINE=1 reports no connection, NETWORK_OFFLINE=0 a connection; unset, the machine's own network state.
using System;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        public bool IsConnected
        {
            get
            {
                string offline = Environment.GetEnvironmentVariable("NETWORK_OFFLINE");
                return string.IsNullOrEmpty(offline) ? NetworkInterface.GetIsNetworkAvailable() : offline != "1";
            }
        }
    }
}
