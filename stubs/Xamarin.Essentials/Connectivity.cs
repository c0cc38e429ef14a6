// Stands in for Xamarin.Essentials' Connectivity: the phone is online (its network is ELROTRA_NETWORK) until the device
// turns its network off; a change is raised as ConnectivityChanged.
using System;
using Android.Net;

namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        static Connectivity()
        {
            ConnectivityManager.ConnectivityChanged += (sender, e) => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess));
        }

        public static NetworkAccess NetworkAccess => ConnectivityManager.IsConnected ? NetworkAccess.Internet : NetworkAccess.None;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
