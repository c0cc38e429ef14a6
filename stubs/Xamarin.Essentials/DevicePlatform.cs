// Stands in for Xamarin.Essentials' DevicePlatform (the phone's operating system, compared with ==).
namespace Xamarin.Essentials
{
    /// <summary>
    /// Only Android and iOS are defined here; the library also defines UWP, tvOS, watchOS, Tizen
    /// and Unknown.
    /// </summary>
    public readonly struct DevicePlatform
    {
        readonly string _name;

        DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left._name == right._name;

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => left._name != right._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && this == other;

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? "";
    }
}
