/*
 * Gives the feedback page a command that opens a fixed help-centre address in the system browser;
 * whatever argument the command receives is ignored.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.UI.Controls;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class FeedbackPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Builds a new Uri on every read.
        /// </summary>
        private Uri HelpCenter => new Uri("https://help-center.example/hc/en-us");


        public ICommand OpenWebCommand { get; private set; }

        public FeedbackPageViewModel()
        {
            // The argument is discarded, and OpenBrowser catches its own errors, so the awaited
            // lambda does not throw back into the command.
            OpenWebCommand = new Command<object>(async (x) => await OpenBrowser(HelpCenter));
        }

        async Task OpenBrowser(Uri uri)
        {
            try
            {
                // SystemPreferred uses the platform's in-app browser where available. A failure
                // is logged and shown.
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        public void LoadViewModel()
        {

        }
    }
}
