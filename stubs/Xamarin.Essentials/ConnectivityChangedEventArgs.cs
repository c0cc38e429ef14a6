// Stands in for Xamarin.Essentials' ConnectivityChangedEventArgs.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Carries only NetworkAccess; the library's class also has ConnectionProfiles.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }
}
