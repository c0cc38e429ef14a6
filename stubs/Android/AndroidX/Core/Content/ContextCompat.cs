// Stands in for AndroidX's ContextCompat (loads the app's drawables).
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// The app's images are not part of this build: every drawable is a blank 25 x 25 bitmap. The context is
        /// typed object because CrossCurrentActivity.AppContext is.
        /// </summary>
        public static Drawable GetDrawable(object context, int id) => new BitmapDrawable(new Bitmap(25, 25));
    }
}
