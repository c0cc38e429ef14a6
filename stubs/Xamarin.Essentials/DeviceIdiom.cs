// Stands in for Xamarin.Essentials' DeviceIdiom (the kind of device; only printed).
namespace Xamarin.Essentials
{
    public enum DeviceIdiom
    {
        Phone
    }
}
