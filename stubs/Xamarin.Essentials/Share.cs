// Stands in for Xamarin.Essentials' Share: prints what would go to the phone's share sheet.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine("[share] " + request.Title + " " + request.Uri);
            return Task.CompletedTask;
        }
    }
}
