using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;

[assembly: Xamarin.Forms.Dependency(typeof(ElroTra.Mobile.Client.Droid.AndroidDarkModeDetector))]
namespace ElroTra.Mobile.Client.Droid
{
    /// <summary>
    /// The app is shown in light mode on Android.
    /// </summary>
    public class AndroidDarkModeDetector : IDarkModeDetector
    {
        public Task<bool> IsInDarkMode()
        {
            return Task.FromResult(false);
        }
    }
}
