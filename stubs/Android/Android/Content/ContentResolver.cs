// Stands in for Android's ContentResolver (the handle through which settings are read).
namespace Android.Content
{
    public class ContentResolver
    {
    }
}
