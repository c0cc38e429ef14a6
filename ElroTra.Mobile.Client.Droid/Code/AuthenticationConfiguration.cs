using Android.App;
using Android.OS;
using Xamarin.Essentials;

namespace ElroTra.Mobile.Client.Droid.Code
{
    public static class AuthenticationConfiguration
    {
        /// <summary>
        /// Lets the sign-in redirect come back to the app from the phone's browser; once per process,
        /// however often the activity is created.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            Browser.Opened -= OAuthRedirectReceiver.BrowserOpened;
            Browser.Opened += OAuthRedirectReceiver.BrowserOpened;
        }
    }
}
