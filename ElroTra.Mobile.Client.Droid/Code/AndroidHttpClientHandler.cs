using Xamarin.Android.Net;

namespace ElroTra.Mobile.Client.Droid.Code
{
    /// <summary>
    /// The handler for calls to the app's own host; it sends them like any other Android request.
    /// </summary>
    public class AndroidHttpClientHandler : AndroidClientHandler
    {
    }
}
