/*
 * Turns a drawable resource into a PNG-backed Xamarin.Forms ImageSource and is resolved by shared
 * code through the dependency service.
 */
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using Plugin.CurrentActivity;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using AndroidX.Core.Content;

[assembly: Xamarin.Forms.Dependency(typeof(ElroTra.Mobile.Client.Droid.AndroidVectorImage))]
namespace ElroTra.Mobile.Client.Droid
{
    public class AndroidVectorImage :  IVectorImage
    {
        public ImageSource GetImage(string filename)
        {
            // The resource id is read by reflection from the Resource.Drawable field named
            // CheckboxChecked25, whatever the filename argument is, and the BitmapDrawable cast
            // below throws if the drawable is of another kind.
            var drawableId = (int)typeof(Resource.Drawable).GetField("CheckboxChecked25").GetValue(null);
            var drawable = ContextCompat.GetDrawable(CrossCurrentActivity.Current.AppContext, drawableId);

            byte[] bitmapData = null;

            // The drawable's bitmap is shared with every other use of the resource, so a copy of
            // it is compressed, recycled and disposed here.
            using (var bitmap = ((BitmapDrawable)drawable).Bitmap.Copy(Bitmap.Config.Argb8888, false))
            {
                using (var stream = new MemoryStream())
                {
                    // PNG is lossless, so the quality value of 100 does not change the pixels.
                    bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    bitmap.Recycle();

                    bitmapData = stream.ToArray();
                }
            }

            // Each read of the source gets a fresh MemoryStream over the same byte array, so the
            // image can be loaded more than once after the bitmap itself is gone.
            return ImageSource.FromStream(() => new MemoryStream(bitmapData));
        }
    }
}
