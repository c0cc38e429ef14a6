/*
 * Tracks connectivity as three bindable flags on a single shared instance, all starting true.
 * Device network changes update the two internet-access flags through the Connectivity event.
 * StartWatchingNetwork checks whether the service host can be reached once right away and then
 * every 30 seconds on a timer, until StopWatchingNetwork is called.
 */
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Data.Helpers
{
    public class NetworkHelper : BindableObject, IDisposable
    {
        public static readonly BindableProperty HasInternetAccessProperty = BindableProperty.Create(nameof(HasInternetAccess), typeof(bool), typeof(NetworkHelper), true);
        public static readonly BindableProperty HasInternetOrConstrainedAccessProperty = BindableProperty.Create(nameof(HasInternetOrConstrainedAccess), typeof(bool), typeof(NetworkHelper), true);
        public static readonly BindableProperty HasElroTraConnectivityProperty = BindableProperty.Create(nameof(HasElroTraConnectivity), typeof(bool), typeof(NetworkHelper), true);

        public bool HasInternetAccess
        {
            get { return (bool)GetValue(HasInternetAccessProperty); }
            set { SetValue(HasInternetAccessProperty, value); }
        }

        public bool HasInternetOrConstrainedAccess
        {
            get { return (bool)GetValue(HasInternetOrConstrainedAccessProperty); }
            set { SetValue(HasInternetOrConstrainedAccessProperty, value); }
        }

        public bool HasElroTraConnectivity
        {
            get { return (bool)GetValue(HasElroTraConnectivityProperty); }
            set { SetValue(HasElroTraConnectivityProperty, value); }
        }

        /// <summary>
        /// The constructor is private, so this is the only instance, and it subscribes to
        /// Connectivity events as soon as the class is first used.
        /// </summary>
        public static NetworkHelper Instance { get; private set; } = new NetworkHelper();

        private bool _shouldWatchNetwork = true;
        private bool _isWatchingNetwork;
        /// <summary>
        /// Each start gets a new number, and a timer keeps running only while its number is still
        /// current, so a stop followed by a start retires the earlier timer.
        /// </summary>
        private int _watchCount;

        private NetworkHelper()
        {
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            try
            {
                // HasInternetAccess takes the access from the event, while the second flag rereads
                // Connectivity.NetworkAccess. ConstrainedInternet counts only toward the second
                // flag.
                HasInternetAccess = e.NetworkAccess == NetworkAccess.Internet;
                HasInternetOrConstrainedAccess =
                    Connectivity.NetworkAccess==NetworkAccess.Internet || Connectivity.NetworkAccess==NetworkAccess.ConstrainedInternet;
            }
            catch { }
        }

        public void Dispose()
        {
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }

        public void StartWatchingNetwork()
        {
            // A second start while already watching does nothing, so each real start creates only
            // one repeating timer.
            if(_isWatchingNetwork)
            {
                return;
            }

            _isWatchingNetwork = true;
            _shouldWatchNetwork = true;
            var watch = ++_watchCount;
            HasInternetAccess = Connectivity.NetworkAccess == NetworkAccess.Internet;
            HasInternetOrConstrainedAccess =
                    Connectivity.NetworkAccess == NetworkAccess.Internet || Connectivity.NetworkAccess == NetworkAccess.ConstrainedInternet;
            // Returning false makes this timer fire once, which gives an immediate check instead
            // of waiting 30 seconds.
            Device.StartTimer(TimeSpan.FromSeconds(0), () =>
            {
                UpdateElroTraAvailability();
                return false;
            });
            
            Device.StartTimer(TimeSpan.FromSeconds(30), () =>
            {
                UpdateElroTraAvailability();
                // For example, start (count 1), stop, then start (count 2): the first timer's next
                // tick sees 1 ≠ 2 and returns false, leaving only the second timer.
                return _shouldWatchNetwork && watch == _watchCount;
            });
        }

        public void StopWatchingNetwork()
        {
            _shouldWatchNetwork = false;
            _isWatchingNetwork = false;
        }
        
        private void UpdateElroTraAvailability()
        {
            Task.Run(async () =>
            {
                try
                {
                    // Reachability is a check on port 443 with a 15000 ms timeout. Any exception
                    // is swallowed and leaves the flag at its last value.
                    using (var connectivity = CrossConnectivity.Current)
                    {
                        HasElroTraConnectivity = await connectivity.IsRemoteReachable("www.elrotra.com", 443, 15000);
                    }
                }
                catch { }
            });
        }
    }
}
