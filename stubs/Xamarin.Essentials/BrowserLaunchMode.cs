// Stands in for Xamarin.Essentials' BrowserLaunchMode.
namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }
}
