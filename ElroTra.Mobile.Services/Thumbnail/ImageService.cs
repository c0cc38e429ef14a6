/*
 * Downloads the raw bytes at a URL through BaseService's GetRemoteBytesAsync.
 */
using System.Threading.Tasks;

namespace ElroTra.Mobile.Services.Thumbnail
{
    public class ImageService : BaseService
    {
        public static async Task<byte[]> DownloadImage(string url)
        {
            return await GetRemoteBytesAsync(url).ConfigureAwait(false);
        }
    }
}
