// Stands in for Android's ConnectivityManager: whether the phone has its network (the device turns it off and on), and
// the connectivity broadcast when that changes.
using System;

namespace Android.Net
{
    public static class ConnectivityManager
    {
        public static bool IsConnected { get; private set; } = true;

        public static event EventHandler ConnectivityChanged;

        public static void SetConnected(bool connected)
        {
            IsConnected = connected;
            ConnectivityChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
