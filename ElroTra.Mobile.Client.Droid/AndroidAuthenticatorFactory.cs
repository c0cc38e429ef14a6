/*
 * Registered with the Xamarin.Forms dependency service, the factory hands shared code an
 * AndroidAuthenticator built from the given OAuth client id, secret, scope and authorize, redirect
 * and access-token URLs.
 */
using System;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Droid.Code;
using ElroTra.Mobile.Services;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(ElroTra.Mobile.Client.Droid.AndroidAuthenticatorFactory))]
namespace ElroTra.Mobile.Client.Droid
{
    public class AndroidAuthenticatorFactory : Activity, IAuthenticatorFactory
    {
        public Authenticator GetAuthenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl)
        {
            return new AndroidAuthenticator(clientId, clientSecret, scope, authorizeUrl, redirectUrl, accessTokenUrl);
        }
    }
}
