// Stands in for Xamarin.Essentials' ShareTextRequest.
namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Uri { get; set; }

        public string Title { get; set; }
    }
}
