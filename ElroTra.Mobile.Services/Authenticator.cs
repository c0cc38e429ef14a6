using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// OAuth 2 authorization-code sign-in: the browser opens GetInitialUrlAsync, and when it lands on
    /// the redirect URI the platform calls OnPageLoading with that URI. The code is exchanged at the
    /// token URL and Completed is raised, on the caller's thread, with the token reply as the Account,
    /// or Error on failure.
    /// </summary>
    public class Authenticator
    {
        readonly string _clientId;
        readonly string _clientSecret;
        readonly string _scope;
        readonly Uri _authorizeUrl;
        readonly Uri _redirectUrl;
        readonly Uri _accessTokenUrl;
        readonly string _state = Guid.NewGuid().ToString("N");

        public Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            _scope = scope;
            _authorizeUrl = authorizeUrl;
            _redirectUrl = redirectUrl;
            _accessTokenUrl = accessTokenUrl;
        }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;
        public event EventHandler<AuthenticatorErrorEventArgs> Error;

        /// <summary>
        /// The authenticator last presented by OAuthLoginPresenter.
        /// </summary>
        public static Authenticator Current { get; internal set; }

        public Task<Uri> GetInitialUrlAsync()
        {
            return Task.FromResult(new Uri(_authorizeUrl.AbsoluteUri + "?client_id=" + Uri.EscapeDataString(_clientId)
                + "&redirect_uri=" + Uri.EscapeDataString(_redirectUrl.OriginalString) + "&scope=" + Uri.EscapeDataString(_scope)
                + "&response_type=code&state=" + _state));
        }

        /// <summary>
        /// Pages other than the redirect URI are ignored. URIs are compared as written, since a
        /// custom-scheme redirect such as "com.example.app_id:/oauth2redirect" is only a relative Uri
        /// in .NET (no "_" is allowed in an absolute URI's scheme).
        /// </summary>
        public async Task OnPageLoading(Uri url)
        {
            var original = url.OriginalString;
            if (!original.StartsWith(_redirectUrl.OriginalString, StringComparison.OrdinalIgnoreCase))
                return;

            var account = new Account();
            try
            {
                var query = HttpUtility.ParseQueryString(original.Contains("?") ? original.Substring(original.IndexOf('?')) : "");
                if (query["error"] != null)
                    throw new Exception("Sign-in was refused: " + query["error"]);
                if (query["state"] != _state || query["code"] == null)
                    throw new Exception("Sign-in redirect has no code or a different state: " + url);

                var form = new Dictionary<string, string>
                {
                    { "code", query["code"] },
                    { "client_id", _clientId },
                    { "redirect_uri", _redirectUrl.OriginalString },
                    { "grant_type", "authorization_code" }
                };
                if (!string.IsNullOrEmpty(_clientSecret))
                    form.Add("client_secret", _clientSecret);

                using (var response = await BaseService.GetClient(false).PostAsync(_accessTokenUrl, new FormUrlEncodedContent(form)))
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        throw new Exception("Token request failed (" + (int)response.StatusCode + "): " + content);
                    foreach (var property in JObject.Parse(content).Properties())
                        account.Properties[property.Name] = property.Value.ToString();
                }
            }
            catch (Exception ex)
            {
                OnError(ex);
                return;
            }

            Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
        }

        internal void OnError(Exception ex)
        {
            Error?.Invoke(this, new AuthenticatorErrorEventArgs(ex));
        }
    }
}
