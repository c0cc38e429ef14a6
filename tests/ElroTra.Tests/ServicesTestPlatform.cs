/*
 * Supplies a minimal IPlatformServices so Xamarin.Forms static services such as DependencyService
 * and MessagingCenter work in a plain test process. Calls run inline on the caller's thread, and
 * the platform reports Android, a light theme and a fixed named size of 14. Timers never fire, and
 * members that need a real device throw NotSupportedException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElroTra.Tests
{
    /// <summary>
    /// Just enough of a Xamarin.Forms platform for DependencyService and MessagingCenter in the
    /// services tests; set only when no platform was set before.
    /// </summary>
    public class ServicesTestPlatform : IPlatformServices
    {
        /// <summary>
        /// Reading Device.PlatformServices throws InvalidOperationException while no platform is
        /// set, and only then is this one installed. A platform set earlier, as Forms.Init does in
        /// the pages test, is therefore kept.
        /// </summary>
        public static void EnsureInitialized()
        {
            try
            {
                _ = Device.PlatformServices;
            }
            catch (InvalidOperationException)
            {
                Device.PlatformServices = new ServicesTestPlatform();
            }
        }

        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Runs the action at once on the calling thread, so main-thread work posted by a service
        /// finishes before the posting call returns.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// The callback is dropped and never invoked, so nothing timer-driven runs in these tests.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) { }
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        /// <summary>
        /// Every named font size resolves to 14, whatever the size or element type.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
    }
}
