// Stands in for the Android platform's system resources provider: no system styles without a renderer.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
