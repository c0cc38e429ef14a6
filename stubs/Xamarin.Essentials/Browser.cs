// Stands in for Xamarin.Essentials' Browser: prints the link and tells whoever plays the phone's browser (Opened).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static event EventHandler<Uri> Opened;

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("[browser] " + uri);
            Opened?.Invoke(null, uri);
            return Task.CompletedTask;
        }
    }
}
