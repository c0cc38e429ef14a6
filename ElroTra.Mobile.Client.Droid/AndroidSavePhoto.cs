/*
 * Registered as the ISavePhoto service, it passes the image and file name to
 * ImageHelper.SaveImageToPhotos with true and reports true once that call completes.
 */
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Droid.Code;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(ElroTra.Mobile.Client.Droid.AndroidSavePhoto))]
namespace ElroTra.Mobile.Client.Droid
{
    public class AndroidSavePhoto : Android.App.Activity, ISavePhoto
    {
        public async Task<bool> SaveToPhotoAlbum(ImageSource image, string fileName)
        {
            await ImageHelper.SaveImageToPhotos(image, fileName, true);

            return true;
        }
    }
}
