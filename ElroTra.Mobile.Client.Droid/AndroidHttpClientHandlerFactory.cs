/*
 * Registered with the Xamarin.Forms dependency service, the factory picks an HTTP handler by
 * request target: an AndroidHttpClientHandler for ElroTra URLs and the platform
 * AndroidClientHandler for any other.
 */
using System.Net.Http;
using ElroTra.Mobile.Client.Droid.Code;
using ElroTra.Mobile.Services;
using Xamarin.Android.Net;

[assembly: Xamarin.Forms.Dependency(typeof(ElroTra.Mobile.Client.Droid.AndroidHttpClientHandlerFactory))]
namespace ElroTra.Mobile.Client.Droid
{
	public class AndroidHttpClientHandlerFactory : IHttpClientHandlerFactory
	{
		public HttpClientHandler GetHttpClientHandler(bool isElroTraUrl)
		{
			if(isElroTraUrl)
            {
				return new AndroidHttpClientHandler();
			}
			
			return new AndroidClientHandler();
		}
	}
}
