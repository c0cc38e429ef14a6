// Stands in for the Android platform's DeviceInfo: the phone's screen size and density.
using Android.Util;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidDeviceInfo : DeviceInfo
    {
        readonly DisplayMetrics metrics;

        public AndroidDeviceInfo(DisplayMetrics metrics)
        {
            this.metrics = metrics;
        }

        public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);

        public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);

        public override double ScalingFactor => metrics.Density;
    }
}
