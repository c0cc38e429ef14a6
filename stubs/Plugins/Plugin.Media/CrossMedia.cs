// Stands in for Plugin.Media's CrossMedia (the phone's photo picker).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Picks the photo file the device was given in ELROTRA_PICK_PHOTO; none (unset or no such file) means the user cancelled.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync()
        {
            var path = Environment.GetEnvironmentVariable("ELROTRA_PICK_PHOTO");
            return Task.FromResult(File.Exists(path) ? new MediaFile(Path.GetFullPath(path)) : null);
        }
    }
}
