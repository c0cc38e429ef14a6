/*
 * Routes the app's debug and error logging through one private Log method. Log drops entries below
 * the configured level and turns known exception types into a user-facing message. It can show
 * that message with a short error id, and it sends the entry to the remote error service. The
 * public overloads differ only in which of message, exception, user text and display flag they
 * pass in. Any exception raised while logging is caught, so logging cannot break the caller.
 */
using System;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Exceptions;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Client.Code
{
    public static class Logger
    {
        public static void LogDebug(string className, string methodName, string logMessage)
        {
            // Never shown to the user; when the configured level lets Debug through, it is sent
            // with logMessage as its text.
            Log(className, methodName, LogLevels.Debug, logMessage, null, null, false);
        }

        /// <summary>
        /// When the message is shown, " Error ID: " and a generated id are appended to it.
        /// </summary>
        public static void LogError(string className, string methodName, string logMessage, bool showMessage, string userMessage = "")
        {
            Log(className, methodName, LogLevels.Error, logMessage, userMessage, null, showMessage);
        }

        public static void LogError(string className, string methodName, Exception ex, bool showMessage = false, string userMessage = "", bool isFatal = false)
        {
            // isFatal only raises the level to Fatal. With the default empty userMessage, an
            // exception that matches no mapping gets the generic message.
            Log(className, methodName, isFatal ? LogLevels.Fatal : LogLevels.Error, null, userMessage, ex, showMessage);
        }

        /// <summary>
        /// Named form (sender:, method:, ex:, includeInAnalytics:, parameters:). The parameters go
        /// with the logged text; nothing is shown. Every logged error is sent to the error service.
        /// </summary>
        public static void LogError(object sender, string method, Exception ex, bool includeInAnalytics, string parameters = null)
        {
            // The sender's ToString() result is used as the class name, and a null sender gives
            // null.
            Log(sender?.ToString(), method, LogLevels.Error, parameters, null, ex, false);
        }

        public static void LogError(string className, string methodName, string userMessage)
        {
            // Shows userMessage without an error id, because includeId is passed as false. With no
            // exception, the same text is what the error service receives.
            Log(className, methodName, LogLevels.Error, null, userMessage, null, true, false);
        }

        #region Private Methods

        /// <summary>
        /// The mapping below overwrites userMessage, showMessage and includeId for recognised
        /// exceptions, and the first matching branch wins.
        /// </summary>
        private static void Log(string className, string methodName, LogLevels logLevel, string logMessage, string userMessage, Exception ex, bool showMessage, bool includeId = true)
        {
            try
            {
                // This compares the enums' underlying values, so the declared order of LogLevels
                // decides which levels are dropped.
                if (logLevel < ApplicationSettings.LogLevel)
                {
                    return;
                }

                bool skipErrorServer = false;

                // The full exception text, used below for text matches; it is empty when there is
                // no exception.
                string exceptionMessage = ex?.ToString() ?? "";

                if (ex is AccessDeniedException)
                {
                    userMessage = "You don't have permission to perform this action.";
                    includeId = false;
                }
                else if (ex is BadInternetException)
                {
                    userMessage = "Your device currently has a bad internet connection. You may need to restart your device, reset your wifi, or find a stronger connection.";
                    includeId = false;
                    skipErrorServer = true;
                }
                else if (ex is CaptchaException || exceptionMessage.ToLower().Contains("network may be sending automated queries"))
                {
                    userMessage = "Due to YouTube limitations, you will need to wait approximately 15 - 30 minutes before using Tag Explorer or Suggested Tags again.";
                    includeId = false;
                    skipErrorServer = true;
                }
                else if (ex is NoInternetException)
                {
                    userMessage = "Your device is currently not connected to the internet. Please connect to the internet and try again.";
                    includeId = false;
                    skipErrorServer = true;
                }
                else if (ex is OAuthException || ex is LocalOAuthException)
                {
                    userMessage = "Your channel is no longer authenticated with ElroTra. Please sign back in to reauthenticate your channel.";
                    includeId = false;
                }
                else if (ex is UnauthorizedException)
                {
                    userMessage = "Your account is no longer authenticated with ElroTra. Please sign back in to the app to resolve the issue.";
                    includeId = false;
                }
                else if (ex is TagExplorerQuotaHitException)
                {
                    userMessage = "You have exceeded the limit of Tag Explorer & Suggested Tag searches allowed in a 24 hour period. Please try again later.";
                    // Quota messages are shown even when the caller passed showMessage as false.
                    showMessage = true;
                    includeId = false;
                    skipErrorServer = true;
                }
                else if (ex is YouTubeTagQuotaHitException)
                {
                    userMessage = "You have exceeded YouTube's limit for tag searches. Please wait 20 minutes and try again.";
                    showMessage = true;
                    includeId = false;
                    skipErrorServer = true;
                }
                else if (ex is SslException)
                {
                    userMessage = "Failed to securely connect to ElroTra. Please try again and the issue should be resolved.";
                    includeId = false;
                }
                else if (exceptionMessage.Contains("System.NullReferenceException") && exceptionMessage.Contains("NavigationPageRenderer") &&
                    exceptionMessage.Contains("OnMeasure"))
                {
                    showMessage = false;
                }
                else if (exceptionMessage.Contains("CANARY_PACKAGE"))
                {
                    userMessage = "ElroTra requires the Chrome browser be installed on your phone. Please install Chrome from the Google Play store before logging in.";
                    includeId = false;
                    showMessage = true;
                }
                else if (string.IsNullOrWhiteSpace(userMessage))
                {
                    userMessage = "An unexpected error occurred. Please try again and if the error continues, contact support@helpdesk.example.";
                }

                // The same id is shown to the user and sent with the error-service entry, so a
                // reported id can be matched to the log. Mapped errors carry an empty id.
                string logId = includeId ? Utilities.Generate5CharacterId() : "";

                if (showMessage && includeId)
                {
                    MessageHelper.ShowError(userMessage + " Error ID: " + logId);
                }
                else if (showMessage)
                {
                    MessageHelper.ShowError(userMessage);
                }

                // Network, captcha and quota errors are shown to the user but never sent to the
                // error service.
                if (ex is CaptchaException || skipErrorServer)
                {
                    // Don't log exceptions in our system
                    return;
                }

                // Only an HttpErrorException carries a server error id; every other case passes
                // null.
                Guid? serverErrorId = (ex is HttpErrorException) ? ((HttpErrorException)ex).ServerErrorId : null;

                if (ex == null)
                {
                    // Without an exception, the caller's log text is preferred, then the user
                    // message; the ?? fallbacks cover overloads that pass null.
                    MobileErrorsService.Log(className, methodName, logMessage ?? userMessage ?? "", logId, logLevel, showMessage, serverErrorId);
                }
                else
                {
                    HttpErrorException httpException = ex as HttpErrorException;
                    if (httpException != null)
                    {
                        // For HTTP failures, the request and response details replace the caller's
                        // text entirely.
                        string exceptionDetails = "Content: " + httpException.Content + ", PostData: " + httpException.PostData + ", ReasonPhrase: " + httpException.ReasonPhrase +
                            ", StatusCode: " + httpException.StatusCode.ToString() + ", Url: " + httpException.Url;

                        if (serverErrorId != null)
                            exceptionDetails += ", ServerErrorId: " + serverErrorId.ToString();

                        MobileErrorsService.Log(className, methodName, exceptionDetails, logId, logLevel, showMessage, serverErrorId);
                    }
                    else
                    {
                        // The caller's text, or else the user message, is put directly before the
                        // full exception text.
                        MobileErrorsService.Log(className, methodName, (logMessage ?? userMessage ?? "") + ex.ToString(), logId, logLevel, showMessage, serverErrorId);
                    }
                }
            }
            catch (Exception logException)
            {
                // If logging itself fails, the failure is reported once more and any further
                // exception is swallowed, so Log never throws to its caller.
                try
                {
                    MobileErrorsService.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, logException.ToString(), false, "", null);
                }
                catch { }
            }
        }

        #endregion
    }
}
