using System;
using System.Net;
using System.Threading.Tasks;
using ElroTra.Mobile.Services;
using Xunit;
namespace ElroTra.Tests
{
    public class ZzScratchAuthTests
    {
        [Fact]
        public async Task SignIn()
        {
            ServicesTestPlatform.EnsureInitialized();
            Xamarin.Forms.DependencyService.Register<IHttpClientHandlerFactory, ServicesTests.FakeNetworkFactory>();
            BaseService.Init();
            var f = typeof(ServicesTests).GetField("_answer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            string form = null;
            f.SetValue(null, (Func<System.Net.Http.HttpRequestMessage, (HttpStatusCode, string)>)(r => { form = r.Content.ReadAsStringAsync().Result; return (HttpStatusCode.OK, "{\"access_token\":\"AT\",\"refresh_token\":\"RT\",\"expires_in\":3600,\"token_type\":\"Bearer\"}"); }));
            var a = new Authenticator("cid.apps", "", "openid email", new Uri("https://accounts.google.com/o/oauth2/auth"), new Uri("com.googleusercontent.apps.cid:/oauth2redirect"), new Uri("https://www.googleapis.com/oauth2/v4/token"));
            AuthenticatorCompletedEventArgs done = null; AuthenticatorErrorEventArgs err = null;
            a.Completed += (s, e) => done = e; a.Error += (s, e) => err = e;
            Uri opened = null;
            Xamarin.Essentials.Browser.Opened += (s, u) => opened = u;
            new OAuthLoginPresenter().Login(a);
            Console.WriteLine("OPENED " + opened);
            var state = System.Web.HttpUtility.ParseQueryString(opened.Query)["state"];
            await Authenticator.Current.OnPageLoading(new Uri("https://accounts.google.com/o/oauth2/auth?x=1"));
            await Authenticator.Current.OnPageLoading(new Uri("com.googleusercontent.apps.cid:/oauth2redirect?code=C0DE&state=" + state));
            Console.WriteLine("FORM " + form + " ERR " + err?.Message + " ACC " + done?.Account.Serialize() + " " + done?.IsAuthenticated);
            await a.OnPageLoading(new Uri("com.googleusercontent.apps.cid:/oauth2redirect?error=access_denied&state=" + state));
            Console.WriteLine("ERR2 " + err?.Message);
        }
    }
}
