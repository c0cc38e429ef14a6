// Stands in for Xamarin.Essentials' Launcher: a link opens in the phone's browser.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri) => Browser.OpenAsync(uri, BrowserLaunchMode.External);
    }
}
