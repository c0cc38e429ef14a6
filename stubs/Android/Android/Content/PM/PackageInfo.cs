// Stands in for Android's PackageInfo (an installed package).
namespace Android.Content.PM
{
    public class PackageInfo
    {
    }
}
