using System;
using ElroTra.Mobile.Services;

namespace ElroTra.Mobile.Client.Droid.Code
{
    /// <summary>
    /// Google sign-in on Android: the presenter opens the authorize URL in the phone's browser, and
    /// OAuthRedirectReceiver hands the redirect back to complete it.
    /// </summary>
    public class AndroidAuthenticator : Authenticator
    {
        public AndroidAuthenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl)
            : base(clientId, clientSecret, scope, authorizeUrl, redirectUrl, accessTokenUrl)
        {
        }
    }
}
