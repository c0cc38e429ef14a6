using System;
using ElroTra.Mobile.Services;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// The platform head builds the OAuth authenticator used for Google sign-in.
    /// </summary>
    public interface IAuthenticatorFactory
    {
        Authenticator GetAuthenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl);
    }
}
