// Stands in for FFImageLoading's CachedImageRenderer (the Android renderer of CachedImage).
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>
        /// Nothing to register: no renderer draws the views here.
        /// </summary>
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
