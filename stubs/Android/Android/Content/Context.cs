// Stands in for Android's Context: the phone's resources, installed packages and settings as the app sees them.
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public class Context
    {
        public Resources Resources { get; } = new Resources();

        public PackageManager PackageManager { get; } = new PackageManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();
    }
}
