// Stands in for Xamarin.Android's AndroidClientHandler: the phone's network. With ELROTRA_NETWORK set, every request
// goes to that address with its own host kept in the Host header; while the phone has no network, requests fail.
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.Net;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        internal static int Pending;

        public AndroidClientHandler()
        {
            // Redirects are followed in SendAsync, so that every hop goes through the phone's network too.
            AllowAutoRedirect = false;
        }

        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(120);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref Pending);
            try
            {
                for (int hop = 0; ; hop++)
                {
                    var uri = request.RequestUri;
                    if (!ConnectivityManager.IsConnected)
                    {
                        throw new HttpRequestException("Unable to resolve host \"" + uri.Host + "\": No address associated with hostname");
                    }
                    var network = Environment.GetEnvironmentVariable("ELROTRA_NETWORK");
                    if (!string.IsNullOrEmpty(network))
                    {
                        request.Headers.Host = uri.Authority;
                        request.RequestUri = new Uri(new Uri(network), uri.PathAndQuery);
                    }
                    HttpResponseMessage response;
                    using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                    {
                        timeout.CancelAfter(ConnectTimeout);
                        response = await base.SendAsync(request, timeout.Token).ConfigureAwait(false);
                    }
                    // A relative reference whose first segment has a ':' is a URI of its own scheme (an app's redirect): not followed.
                    var location = response.Headers.Location;
                    var next = location == null || !location.IsAbsoluteUri && Regex.IsMatch(location.OriginalString, "^[^/?#]*:") ? null : new Uri(uri, location);
                    if (hop == 10 || request.Method != HttpMethod.Get || (int)response.StatusCode / 100 != 3 || next == null || !next.Scheme.StartsWith("http"))
                    {
                        return response;
                    }
                    response.Dispose();
                    request = new HttpRequestMessage(HttpMethod.Get, next);
                }
            }
            finally
            {
                Interlocked.Decrement(ref Pending);
            }
        }
    }
}
