/*
 * Saves an image source to the photo album under a file name and reports success.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    public interface ISavePhoto
    {
        Task<bool> SaveToPhotoAlbum(ImageSource image, string fileName);
    }
}
