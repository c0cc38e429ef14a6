/*
 * Shows a Xamarin.Forms news page whose view model is stored as its binding context. Each time the
 * page appears, it clears the view model's badge and records a news-tab view event. Failures in
 * the constructor and in that handler are logged rather than thrown. Dispose detaches the
 * appearing handler before the base cleanup runs.
 */
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Enums;
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsListPage : BasePage<NewsListPageViewModel>, IDisposable
    {
        #region Properties

        /// <summary>
        /// The getter returns null when the binding context holds any other type, and the setter
        /// replaces the binding context itself.
        /// </summary>
        public override NewsListPageViewModel ViewModel
        {
            get { return this.BindingContext as NewsListPageViewModel; }
            set { this.BindingContext = value; }
        }

        #endregion

        #region Instance Constructor

        public NewsListPage()
        {
            try
            {
                this.InitializeComponent();
                // This runs only after InitializeComponent succeeds, so a failed load leaves the
                // page without its appearing handler.
                this.Appearing += Page_Appearing;
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #region Events

        private void Page_Appearing(object sender, EventArgs e)
        {
            try
            {
                this.ViewModel.HideBadge();
                EventTracker.TrackEvent(MobileActionTypes.Channel_Home_ViewedNewsTab);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        public void Dispose()
        {
            // Removing the handler here keeps a disposed page from running HideBadge or tracking
            // on a later appearance.
            this.Appearing -= Page_Appearing;
            base.Dispose();
        }


        #endregion

        #endregion
    }
}
