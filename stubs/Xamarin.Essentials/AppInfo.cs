// Stands in for Xamarin.Essentials' AppInfo (the installed app's version).
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string VersionString => "1.0";
    }
}
