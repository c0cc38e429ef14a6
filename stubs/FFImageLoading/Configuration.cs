// Stands in for FFImageLoading's Configuration (settings of the image loader).
using System.Net.Http;

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public bool ExecuteCallbacksOnUIThread { get; set; }

        public int HttpHeadersTimeout { get; set; }

        public int HttpReadTimeout { get; set; }

        public int MaxMemoryCacheSize { get; set; }

        public bool FadeAnimationEnabled { get; set; }

        public HttpClient HttpClient { get; set; }
    }
}
