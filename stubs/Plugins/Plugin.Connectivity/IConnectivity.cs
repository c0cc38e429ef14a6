// Stands in for Plugin.Connectivity's IConnectivity.
using System;
using System.Threading.Tasks;

namespace Plugin.Connectivity
{
    public interface IConnectivity : IDisposable
    {
        Task<bool> IsRemoteReachable(string host, int port, int msTimeout);
    }
}
