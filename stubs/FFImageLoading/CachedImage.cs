// Stands in for FFImageLoading's CachedImage (an image view that loads, caches and transforms its source).
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }

        public List<ITransformation> Transformations { get; } = new List<ITransformation>();
    }
}
