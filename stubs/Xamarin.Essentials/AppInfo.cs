// Stands in for Xamarin.Essentials' AppInfo (the installed app's version: ELROTRA_APP_VERSION, default 1.0).
using System;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string VersionString => Environment.GetEnvironmentVariable("ELROTRA_APP_VERSION") ?? "1.0";
    }
}
