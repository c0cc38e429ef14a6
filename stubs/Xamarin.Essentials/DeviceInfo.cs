// Stands in for Xamarin.Essentials' DeviceInfo: the values of an Android phone.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Every value here is fixed, unlike the library, which reads them from the running device.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Name => "Phone";

        public static string Model => "Android Phone";

        public static string Manufacturer => "Android";

        public static string VersionString => "11";

        public static Version Version => new Version(11, 0);

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Physical;
    }
}
