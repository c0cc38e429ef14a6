/*
 * Supplies the HttpClientHandler for a request, chosen by whether its URL is ElroTra's.
 */
using System.Net.Http;

namespace ElroTra.Mobile.Services
{
    public interface IHttpClientHandlerFactory
    {
        HttpClientHandler GetHttpClientHandler(bool isElroTraUrl);
    }
}
