// Stands in for Xamarin.Essentials' Browser: prints the link and tells whoever plays the phone's browser (Opened);
// Google's sign-in page opens for the Google account chosen in it (Account).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static event EventHandler<Uri> Opened;

        /// <summary>
        /// The Google account chosen in the browser (null: Google's first); Google's sign-in page is opened for it.
        /// </summary>
        public static string Account { get; set; }

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (!string.IsNullOrEmpty(Account) && uri.Host == "accounts.google.com")
            {
                uri = new Uri(uri.AbsoluteUri + (uri.Query.Length == 0 ? "?" : "&") + "login_hint=" + Uri.EscapeDataString(Account));
            }
            Console.WriteLine("[browser] " + uri);
            Opened?.Invoke(null, uri);
            return Task.CompletedTask;
        }
    }
}
