using System;
using Xamarin.Essentials;

namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// Opens the sign-in page in the phone's browser and makes the authenticator the current one, so
    /// the platform's redirect receiver can pass the redirect to Authenticator.Current.
    /// </summary>
    public class OAuthLoginPresenter
    {
        public async void Login(Authenticator authenticator)
        {
            Authenticator.Current = authenticator;
            try
            {
                await Browser.OpenAsync(await authenticator.GetInitialUrlAsync(), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                authenticator.OnError(ex);
            }
        }
    }
}
