// Stands in for Android's DisplayMetrics: a 1080 x 2340 phone screen at 440 dpi.
namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density => 2.75f;

        public int WidthPixels => 1080;

        public int HeightPixels => 2340;
    }
}
