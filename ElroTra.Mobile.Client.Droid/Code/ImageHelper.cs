/*
 * Saves an image given by URL as a file on the device. The target folder is the ELROTRA_DEVICE_DIR
 * environment variable, or a .elrotra-device folder under the user profile when that is unset or
 * empty, with Pictures appended. The bytes are fetched through AndroidClientHandler and then
 * written there.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Android.Net;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Droid.Code
{
    public static class ImageHelper
    {
        /// <summary>
        /// Downloads the image over the phone's network into the Pictures folder of the device folder.
        /// </summary>
        public static async Task SaveImageToPhotos(ImageSource image, string fileName, bool overwrite)
        {
            var deviceDir = Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR");
            var folder = Path.Combine(string.IsNullOrEmpty(deviceDir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".elrotra-device") : deviceDir, "Pictures");
            var path = Path.Combine(folder, fileName);
            // With overwrite false, an existing file is kept and nothing is downloaded.
            if (!overwrite && File.Exists(path))
            {
                return;
            }

            using (var client = new HttpClient(new AndroidClientHandler()))
            {
                // Only a UriImageSource is accepted, since any other source type makes this cast
                // throw.
                var bytes = await client.GetByteArrayAsync(((UriImageSource)image).Uri);
                // The folder is created only after the download returns, so a failed download
                // leaves no new folder behind.
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(path, bytes);
            }
        }
    }
}
