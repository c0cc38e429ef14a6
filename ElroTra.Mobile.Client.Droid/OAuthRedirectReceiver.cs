using System;
using System.Net.Http;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Services;
using Xamarin.Android.Net;

namespace ElroTra.Mobile.Client.Droid
{
    /// <summary>
    /// Receives the sign-in redirect to the app's custom scheme, as the activity registered for that
    /// scheme does on Android: the phone's browser loads the opened page through the phone's network,
    /// and a redirect to the scheme completes the current sign-in.
    /// </summary>
    public static class OAuthRedirectReceiver
    {
        const string RedirectUri = "com.googleusercontent.apps.YOUR_GOOGLE_CLIENT_ID:/oauth2redirect";

        public static async void BrowserOpened(object sender, Uri url)
        {
            try
            {
                using (var client = new HttpClient(new AndroidClientHandler()))
                using (var response = await client.GetAsync(url))
                {
                    var location = response.Headers.Location;
                    if (location != null && location.OriginalString.StartsWith(RedirectUri) && Authenticator.Current != null)
                    {
                        await Authenticator.Current.OnPageLoading(location);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
