// Stands in for Android's PackageInfoFlags (what a package look-up returns).
namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
        Activities = 1
    }
}
