// Stands in for Xamarin.Essentials' DeviceType (physical or virtual device; only printed).
namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Physical
    }
}
