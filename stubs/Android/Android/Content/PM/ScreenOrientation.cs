// Stands in for Android's ScreenOrientation (an activity's requested orientation).
namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }
}
