/*
 * Adds a disposal flag to the cached image control, and Dispose only sets IsDisposed to true.
 */
using FFImageLoading.Forms;
using System;

namespace ElroTra.Mobile.Client.UI
{
    public class DisposableCachedImage : CachedImage, IDisposable
    {
        public bool IsDisposed { get; set; }


        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
