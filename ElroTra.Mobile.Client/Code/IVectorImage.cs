/*
 * Returns an image source for a vector image given its file name.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    public interface IVectorImage
    {
        ImageSource GetImage(string filename);
    }
}
