// Stands in for Akavache's BlobCache (the app's caches); Secure is a JSON file in the device folder.
using System.Threading.Tasks;

namespace Akavache
{
    public static class BlobCache
    {
        static readonly JsonFileBlobCache _secure = new JsonFileBlobCache("blobcache-secure.json");

        public static IBlobCache Secure => _secure;

        /// <summary>
        /// Writes the store out and drops it from memory; the next use reads the file again, as after a restart.
        /// </summary>
        public static Task Shutdown()
        {
            _secure.Flush();
            return Task.CompletedTask;
        }
    }
}
