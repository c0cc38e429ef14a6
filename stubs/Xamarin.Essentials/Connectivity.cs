// Stands in for Xamarin.Essentials' Connectivity: the phone is online (its network is ELROTRA_NETWORK).
using System;

namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
