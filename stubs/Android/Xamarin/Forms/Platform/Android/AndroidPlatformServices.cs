// Stands in for the Android platform services of Xamarin.Forms: main thread, timers, sizes and the rest core asks for.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Xamarin.Android.Net;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidPlatformServices : IPlatformServices
    {
        public AndroidPlatformServices()
        {
            // The app's assemblies are loaded now, before DependencyService and XAML scan GetAssemblies once.
            foreach (var name in new[] { "Xamarin.Forms.Xaml", "ElroTra.Mobile.Client", "ElroTra.Mobile.Client.Droid" })
            {
                try
                {
                    Assembly.Load(name);
                }
                catch (FileNotFoundException)
                {
                }
            }
        }

        public bool IsInvokeRequired => !MainLooper.IsMainThread;

        /// <summary>
        /// Always Light here; Xamarin.Forms on Android follows the phone's night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default, where Android's looks the name up among the system
        /// colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new HttpClient(new AndroidClientHandler()).GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AndroidIsolatedStorage();

        /// <summary>
        /// The phone's browser is not drawn; the address it would show is written out.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick()
            {
                if (callback())
                {
                    MainLooper.PostDelayed(Tick, interval);
                }
            }
            MainLooper.PostDelayed(Tick, interval);
        }

        public void QuitApplication() => (CrossCurrentActivity.Current.Activity as global::Android.App.Activity)?.Finish();

        /// <summary>
        /// A rough size from the text a view shows: 0.55 em a character and 1.3 em a line, wrapped to the width given.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var (text, fontSize) = view switch
            {
                Label label => (label.Text ?? label.FormattedText?.ToString(), label.FontSize),
                Button button => (button.Text, button.FontSize),
                Entry entry => (string.IsNullOrEmpty(entry.Text) ? entry.Placeholder ?? "" : entry.Text, entry.FontSize),
                Editor editor => (editor.Text ?? "", editor.FontSize),
                _ => (null, 0d)
            };
            var width = (text?.Length ?? 0) * fontSize * 0.55;
            var lines = width > widthConstraint ? Math.Ceiling(width / widthConstraint) : 1;
            return new SizeRequest(new Size(Math.Min(width, widthConstraint), text == null ? 0 : lines * fontSize * 1.3));
        }
    }
}
