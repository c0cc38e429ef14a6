// Stands in for Plugin.Connectivity's implementation: a TCP connect through the phone's network (ELROTRA_NETWORK when set);
// nothing is reachable while the phone has no network.
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.Net;

namespace Plugin.Connectivity
{
    public class ConnectivityImplementation : IConnectivity
    {
        public async Task<bool> IsRemoteReachable(string host, int port, int msTimeout)
        {
            if (!ConnectivityManager.IsConnected)
            {
                return false;
            }
            var network = Environment.GetEnvironmentVariable("ELROTRA_NETWORK");
            if (!string.IsNullOrEmpty(network))
            {
                var uri = new Uri(network);
                host = uri.Host;
                port = uri.Port;
            }

            using (var client = new TcpClient())
            {
                var connect = client.ConnectAsync(host, port);
                return await Task.WhenAny(connect, Task.Delay(msTimeout)) == connect && client.Connected;
            }
        }

        public void Dispose()
        {
        }
    }
}
