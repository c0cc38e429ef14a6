/*
 * Runs the two Google OAuth sign-ins the app uses, one for the app user and one for a YouTube
 * channel, and turns their outcomes into four static events. Each Authenticate method first
 * detaches the handlers from the previous authenticator. It then builds a new authenticator
 * through the platform factory, attaches the matching completed and error handlers, and opens the
 * login UI. On completion the handler sends the returned access and refresh tokens to the backend
 * login service, switches the app's context user or channel on success, and raises the success or
 * failure event. Errors from the authenticator itself are forwarded as failures.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Data;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    public static class AuthenticationHelper
    {
        /// <summary>
        /// These events are static, so a subscriber stays attached until it unsubscribes. All four
        /// are raised by the private handlers below, not by the authenticator.
        /// </summary>
        public static event EventHandler<AuthenticatorErrorEventArgs> OnChannelAuthenticationFailed;
        public static event EventHandler<AuthenticatorErrorEventArgs> OnUserAuthenticationFailed;
        public static event EventHandler OnChannelAuthenticationSucceeded;
        public static event EventHandler OnUserAuthenticationSucceeded;

        /// <summary>
        /// Records which handler pair is attached to Authenticator, so CleanUpOldAuthenticator
        /// knows which pair to remove.
        /// </summary>
        private static bool _isUserAuthenticator;

        /// <summary>
        /// CleanUpOldAuthenticator detaches handlers from whatever object this property holds when
        /// the next sign-in starts.
        /// </summary>
        public static Authenticator Authenticator { get; set; }

        #region Public Methods

        public static void AuthenticateChannel()
        {
            // This must run before _isUserAuthenticator is reassigned, because the flag tells the
            // cleanup which handler pair the old authenticator carries.
            CleanUpOldAuthenticator();

            _isUserAuthenticator = false;
            // Channel sign-in asks for the YouTube and analytics scopes; the user sign-in below
            // asks only for openid and email.
            // The redirect is kept as written (RelativeOrAbsolute): the placeholder client id's
            // underscore is not valid in a URI scheme.
            Authenticator = DependencyService.Get<IAuthenticatorFactory>().GetAuthenticator(
                clientId: "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",
                clientSecret: "",
                scope: "openid https://www.googleapis.com/auth/youtube https://www.googleapis.com/auth/yt-analytics.readonly https://www.googleapis.com/auth/youtube.force-ssl",
                authorizeUrl: new Uri("https://accounts.google.com/o/oauth2/auth"),
                redirectUrl: new Uri("com.googleusercontent.apps.YOUR_GOOGLE_CLIENT_ID:/oauth2redirect", UriKind.RelativeOrAbsolute),
                accessTokenUrl: new Uri("https://www.googleapis.com/oauth2/v4/token")
            );

            // The handlers are attached before Login opens the sign-in UI, so no outcome can be
            // raised before a handler exists.
            Authenticator.Completed += ChannelAuthenticationSucceeded;
            Authenticator.Error += ChannelAuthenticationFailed;

            new OAuthLoginPresenter().Login(Authenticator);
        }

        public static void AuthenticateUser()
        {
            CleanUpOldAuthenticator();

            _isUserAuthenticator = true;
            Authenticator = DependencyService.Get<IAuthenticatorFactory>().GetAuthenticator(
                clientId: "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",
                clientSecret: "",
                scope: "openid email",
                authorizeUrl: new Uri("https://accounts.google.com/o/oauth2/auth"),
                redirectUrl: new Uri("com.googleusercontent.apps.YOUR_GOOGLE_CLIENT_ID:/oauth2redirect", UriKind.RelativeOrAbsolute),
                accessTokenUrl: new Uri("https://www.googleapis.com/oauth2/v4/token")
            );

            Authenticator.Completed += UserAuthenticationSucceeded;
            Authenticator.Error += UserAuthenticationFailed;

            new OAuthLoginPresenter().Login(Authenticator);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This is an async void event handler, so nothing awaits it and every outcome has to leave
        /// through an event or the logger. A channel counts as signed in only when the backend
        /// returns a channel whose Id is not Guid.Empty.
        /// </summary>
        private async static void ChannelAuthenticationSucceeded(object sender, AuthenticatorCompletedEventArgs e)
        {
            try
            {
                string errorMessage = "";
                if (e.IsAuthenticated)
                {
                    // From here on, any exception, including one from reading these token entries
                    // or from the backend login, goes to the outer catch. That catch raises it as
                    // OnChannelAuthenticationFailed without logging it.
                    string accessToken = e.Account.Properties["access_token"];
                    string refreshToken = e.Account.Properties["refresh_token"];

                    // Along with the Google tokens, the backend call receives the stored context
                    // user id and token.
                    var channel = await ChannelsService.LoginAsync(accessToken, refreshToken, ApplicationSettings.ContextUserId.Value, ApplicationSettings.ContextUserToken.Value);

                    if (channel != null && !channel.Id.Equals(Guid.Empty))
                    {
                        // Switching the context channel runs on the main thread. If it throws, the
                        // error is logged with a message shown, and neither the success nor the
                        // failure event is raised.
                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            try
                            {
                                await App.Instance.ChangeContextChannel(channel);
                                // Raised with a null sender and empty args once the context
                                // channel has been switched.
                                OnChannelAuthenticationSucceeded?.Invoke(null, EventArgs.Empty);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
                            }
                        });
                        // Returning here skips the failure event below, so a success never raises
                        // both events.
                        return;
                    }
                    else
                    {
                        errorMessage = "Able to authenticate channel, but cchannel or Id was null. Channel is null? " + (channel == null).ToString();
                    }
                }
                else
                {
                    errorMessage = "Unable to authenticate channel.";
                }

                // The failure text carries the serialized account, or NULL when the authenticator
                // returned none.
                var account = e.Account == null ? "NULL" : e.Account.Serialize();

                OnChannelAuthenticationFailed?.Invoke(sender, new AuthenticatorErrorEventArgs("Channel not authenticated. Error: " + errorMessage + ", Account: " + account));
            }
            catch (Exception ex)
            {
                OnChannelAuthenticationFailed?.Invoke(sender, new AuthenticatorErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Follows the same flow as the channel handler, with three differences. The backend login
        /// takes only the Google tokens, and the context user is switched without an explicit move
        /// to the main thread. Exceptions are logged, with a message shown, before
        /// OnUserAuthenticationFailed is raised.
        /// </summary>
        private async static void UserAuthenticationSucceeded(object sender, AuthenticatorCompletedEventArgs e)
        {
            try
            {
                string errorMessage = "";

                if (e.IsAuthenticated)
                {
                    string accessToken = e.Account.Properties["access_token"];
                    string refreshToken = e.Account.Properties["refresh_token"];

                    var user = await UsersService.LoginAsync(accessToken, refreshToken);

                    if (user != null && user.Id != Guid.Empty)
                    {
                        await App.Instance.ChangeContextUser(user);
                        // Subscribers receive the signed-in user through UserEventArgs, and the
                        // sender is null.
                        OnUserAuthenticationSucceeded?.Invoke(null, new UserEventArgs(user));
                        return;
                    }
                    else
                    {
                        errorMessage = "Able to authenticate user, but user or Id was null. User is null? " + (user == null).ToString();
                    }
                }
                else
                {
                    errorMessage = "Unable to authenticate user.";
                }

                var account = e.Account == null ? "NULL" : e.Account.Serialize();

                OnUserAuthenticationFailed?.Invoke(sender, new AuthenticatorErrorEventArgs("User not authenticated. Error: " + errorMessage + ", Account: " + account));
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
                OnUserAuthenticationFailed?.Invoke(sender, new AuthenticatorErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// Forwards the authenticator's own error args unchanged. The try keeps an exception thrown
        /// by a subscriber from escaping into the authenticator; that exception is logged and shown
        /// instead.
        /// </summary>
        private static void ChannelAuthenticationFailed(object sender, AuthenticatorErrorEventArgs e)
        {
            try
            {
                OnChannelAuthenticationFailed?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        private static void UserAuthenticationFailed(object sender, AuthenticatorErrorEventArgs e)
        {
            try
            {
                OnUserAuthenticationFailed?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        /// <summary>
        /// Detaches the handler pair that the flag says was attached, so the replaced authenticator
        /// can no longer raise this class's events. The authenticator itself is not cleared here;
        /// both callers overwrite Authenticator right after.
        /// </summary>
        private static void CleanUpOldAuthenticator()
        {
            if (Authenticator == null)
                return;

            if (_isUserAuthenticator)
            {
                Authenticator.Completed -= UserAuthenticationSucceeded;
                Authenticator.Error -= UserAuthenticationFailed;
            }
            else
            {
                Authenticator.Completed -= ChannelAuthenticationSucceeded;
                Authenticator.Error -= ChannelAuthenticationFailed;
            }
        }

        #endregion
    }
}
