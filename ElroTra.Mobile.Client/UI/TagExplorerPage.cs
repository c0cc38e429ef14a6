/*
 * Records a tracking event each time the page appears, logging rather than throwing if tracking
 * fails, and detaches that handler on dispose.
 */
using System;
using ElroTra.Mobile.Client.Code;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reflection;

namespace ElroTra.Mobile.Client.UI {

    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class TagExplorerPage : BasePage<TagExplorerPageViewModel>, IDisposable {

        /// <summary>
        /// Stored as BindingContext; a context of another type reads back as null.
        /// </summary>
        public override TagExplorerPageViewModel ViewModel {
			get { return BindingContext as TagExplorerPageViewModel; }
			set { BindingContext = value; }
		}

		public TagExplorerPage () {
            InitializeComponent();

            Appearing += TagExplorerPage_Appearing;
        }

        #region Private Methods
        private void TagExplorerPage_Appearing(object sender, EventArgs e) {
            try {
                EventTracker.TrackEvent(MobileActionTypes.TagExplorer_Main_Load);
            } catch (Exception ex) {
                // Catches all exceptions so a tracking failure doesn't escape the Appearing
                // handler.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        #endregion

        /// <summary>
        /// Declared with new, this runs only when called through this type or its IDisposable
        /// interface.
        /// </summary>
        public new void Dispose () {
            Appearing -= TagExplorerPage_Appearing;

            base.Dispose();
        }

    }
}
