// Stands in for Xamarin.Essentials' VersionTracking: the versions launched so far, kept in Preferences.
using System.Linq;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Tracks only versions, not builds, and offers no previous or first-installed version, unlike
    /// the library.
    /// </summary>
    public static class VersionTracking
    {
        const string _sharedName = "xamarin.essentials.versiontracking";

        public static string CurrentVersion => AppInfo.VersionString;

        public static bool IsFirstLaunchEver { get; private set; }

        public static bool IsFirstLaunchForCurrentVersion { get; private set; }

        public static void Track()
        {
            var versions = Preferences.Get("Versions", "", _sharedName);
            IsFirstLaunchEver = versions == "";
            IsFirstLaunchForCurrentVersion = !versions.Split('|').Contains(CurrentVersion);
            if (IsFirstLaunchForCurrentVersion)
            {
                Preferences.Set("Versions", IsFirstLaunchEver ? CurrentVersion : versions + "|" + CurrentVersion, _sharedName);
            }
        }
    }
}
