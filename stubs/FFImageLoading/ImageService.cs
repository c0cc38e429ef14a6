// Stands in for FFImageLoading's ImageService (the image loader the views share).
using FFImageLoading.Config;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        /// <summary>
        /// Nothing to configure: no image is downloaded or cached here.
        /// </summary>
        public void Initialize(Configuration configuration)
        {
        }
    }
}
