// Stands in for Xamarin.Android's SyncContext: the main looper's SynchronizationContext, so that an await begun on the
// main thread comes back on it.
using System.Threading;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    internal class SyncContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => MainLooper.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => MainLooper.Run(() => d(state));
    }
}
