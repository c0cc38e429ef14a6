/*
 * Tests BaseService and the services built on it against an in-process network. A factory
 * registered with DependencyService hands out a handler that records each request in a static list
 * and answers with whatever the current _answer function returns. Each test sets _answer, calls a
 * service, and then checks the recorded requests, the parsed result or the exception thrown.
 * Because both the list and _answer are static, the constructor clears the list before every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Exceptions;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;
using Xunit;

namespace ElroTra.Tests
{
    /// <summary>
    /// BaseService through the handler factory it takes from DependencyService: here the factory's
    /// handler answers in-process, as the host named in each request would.
    /// </summary>
    public class ServicesTests
    {
        /// <summary>
        /// Static because the handlers are created through DependencyService and have no reference
        /// to the test instance.
        /// </summary>
        static readonly List<HttpRequestMessage> _requests = new List<HttpRequestMessage>();
        /// <summary>
        /// Maps each request to the status and body of its reply; each test assigns it before
        /// making any call.
        /// </summary>
        static Func<HttpRequestMessage, (HttpStatusCode, string)> _answer;

        public ServicesTests()
        {
            // The platform must exist before DependencyService and MessagingCenter are used.
            ServicesTestPlatform.EnsureInitialized();
            // The fake factory is registered before BaseService.Init, so the handlers BaseService
            // gets come from it.
            DependencyService.Register<IHttpClientHandlerFactory, FakeNetworkFactory>();
            BaseService.Init();
            // Clearing makes _requests[0] the first request of the current test.
            _requests.Clear();
        }

        [Fact]
        public async Task CredentialsGoOnlyToTheAppHostAndItsEnvelopeIsUnwrapped()
        {
            var userId = Guid.NewGuid();
            var token = Guid.NewGuid();
            // The app host answers with the WasSuccessful/Data/Messages envelope; any other host
            // answers with raw HTML, so the test can tell which kind of request each call made.
            _answer = r => r.RequestUri.Host == "www.elrotra.com"
                ? (HttpStatusCode.OK, "{\"WasSuccessful\":true,\"Data\":{\"Id\":\"" + userId + "\",\"MobileLicenseType\":1},\"Messages\":[]}")
                : (HttpStatusCode.OK, "<html>watch page</html>");

            var user = await UsersService.GetRemoteAsync(userId, token);
            var page = await BaseService.GetRemoteAsync<string>("https://www.youtube.com/watch?v=abc", null, null, BaseService.DefaultAddCookies());

            Assert.Equal(userId, user.Id);
            Assert.Equal(MobileLicenseTypes.Limited, user.MobileLicenseType);
            // The first request, the user fetch, carries the token in "D" format (hyphenated,
            // without braces) in the app's header.
            Assert.Equal(token.ToString("D"), _requests[0].Headers.GetValues("X-ElroTra-UserToken").Single());
            Assert.Equal("<html>watch page</html>", page);
            // The second request, to YouTube, carries none of the app's own headers, and its only
            // cookie is the one from DefaultAddCookies.
            Assert.DoesNotContain(_requests[1].Headers, h => h.Key.StartsWith("X-ElroTra"));
            Assert.Equal("CONSENT=YES+", _requests[1].Headers.GetValues("Cookie").Single());
        }

        /// <summary>
        /// The same 429 status maps to TagExplorerQuotaHitException on the app host but to
        /// CaptchaException on the suggest host. A 200 whose envelope reports failure becomes
        /// OAuthException, and a 500 envelope's ErrorId is kept on the HttpErrorException.
        /// </summary>
        [Theory]
        [InlineData("https://www.elrotra.com/mobileapi/users/getincludingyoutubechannels_v3", 401, "", typeof(UnauthorizedException))]
        [InlineData("https://www.elrotra.com/mobileapi/youtubecomments/getall_v2", 403, "", typeof(AccessDeniedException))]
        [InlineData("https://www.elrotra.com/mobileapi/tagexplorer/ExploreTag_v2?tag=cats", 429, "", typeof(TagExplorerQuotaHitException))]
        [InlineData("https://www.elrotra.com/mobileapi/taglists/getall_v3", 200, "{\"WasSuccessful\":false,\"Messages\":[{\"Code\":2,\"MessageType\":3}]}", typeof(OAuthException))]
        [InlineData("https://www.elrotra.com/mobileapi/topics/getall_v3", 500, "{\"WasSuccessful\":false,\"Messages\":[{\"Code\":0,\"ErrorId\":\"0a1b2c3d-0000-0000-0000-000000000001\"}]}", typeof(HttpErrorException))]
        [InlineData("https://clients1.google.com/complete/search?q=cats", 429, "Our systems have detected that your computer network may be sending automated queries.", typeof(CaptchaException))]
        public async Task FailuresBecomeTheExceptionsTheAppShows(string url, int status, string body, Type expected)
        {
            var unauthorizedSent = false;
            // Records whether a 401 publishes "Unauthorized" through MessagingCenter with an
            // object sender.
            MessagingCenter.Subscribe<object>(this, "Unauthorized", _ => unauthorizedSent = true);
            _answer = r => ((HttpStatusCode)status, body);

            // ThrowsAnyAsync accepts any exception type here, so the exact type can be compared
            // separately below.
            var ex = await Assert.ThrowsAnyAsync<Exception>(() => BaseService.GetRemoteAsync<List<string>>(url));

            // Unsubscribed before the asserts, so a failing assert does not leave the handler
            // attached for later tests.
            MessagingCenter.Unsubscribe<object>(this, "Unauthorized");
            Assert.Equal(expected, ex.GetType());
            // Only the 401 case must publish Unauthorized; every other row must not.
            Assert.Equal(status == 401, unauthorizedSent);
            if (ex is HttpErrorException httpError && status == 500)
                Assert.Equal(new Guid("0a1b2c3d-0000-0000-0000-000000000001"), httpError.ServerErrorId);
        }

        [Fact]
        public async Task FreeLicenceGetsThreeOfEachTagExplorerListAndTheListLimits()
        {
            // Builds five related tags with scores 1 to 5, so the free limit of three visibly cuts
            // the list.
            var related = string.Join(",", Enumerable.Range(1, 5).Select(i => "{\"Tag\":\"related " + i + "\",\"Score\":" + i + "}"));
            // The app host returns the tag scores, and the other host returns a suggest reply with
            // four completions for the same tag.
            _answer = r => r.RequestUri.Host == "www.elrotra.com"
                ? (HttpStatusCode.OK, "{\"WasSuccessful\":true,\"Data\":{\"Tag\":\"cats\",\"TagScores\":[" + related + "]},\"Messages\":[]}")
                : (HttpStatusCode.OK, "google.sbox.p50 && google.sbox.p50([\"cats\",[[\"cats a\",0],[\"cats b\",0],[\"cats c\",0],[\"cats d\",0]],{\"k\":1}])");
            var free = new User { MobileLicenseType = MobileLicenseTypes.Limited };
            var paid = new User { MobileLicenseType = MobileLicenseTypes.UnlimitedSubscription };

            // The two calls differ only in licence type, so any difference in the results comes
            // from the licence.
            var freeResult = await TagExplorerService.ExploreTagAsync("cats", free.MobileLicenseType);
            var paidResult = await TagExplorerService.ExploreTagAsync("cats", paid.MobileLicenseType);

            Assert.Equal(3, freeResult.TagScores.Count);
            Assert.Equal(3, freeResult.AutoCompleteTags.Count);
            Assert.Equal(5, paidResult.TagScores.Count);
            Assert.Equal(5, paidResult.AutoCompleteTags.Count);
            // Limits for the free licence: one canned response, three tag lists, five topics and
            // three suggested tags.
            Assert.Equal(new[] { 1, 3, 5, 3 }, new[] { CannedResponsesService.GetMaxAllowed(free), TagListsService.GetMaxAllowed(free), TopicsService.GetMaxAllowed(free), SuggestedTagsService.GetMaxAllowed(free) });
            // For the paid licence, the limits are int.MaxValue for canned responses, tag lists
            // and topics; suggested tags are not checked here.
            Assert.All(new[] { CannedResponsesService.GetMaxAllowed(paid), TagListsService.GetMaxAllowed(paid), TopicsService.GetMaxAllowed(paid) }, max => Assert.Equal(int.MaxValue, max));
        }

        public class FakeNetworkFactory : IHttpClientHandlerFactory
        {
            /// <summary>
            /// The isElroTraUrl flag is ignored, so requests to the app host and to outside hosts
            /// go through the same fake.
            /// </summary>
            public HttpClientHandler GetHttpClientHandler(bool isElroTraUrl) => new FakeNetwork();
        }

        class FakeNetwork : HttpClientHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Locked so that requests sent at the same time are not lost from the shared list.
                lock (_requests)
                    _requests.Add(request);
                var (status, body) = _answer(request);
                // Setting RequestMessage lets code that reads response.RequestMessage see the
                // request, as it would with a real handler.
                return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8), RequestMessage = request });
            }
        }
    }
}
