/*
 * Code-behind for the tags list page. The view model is whatever BindingContext holds. Each time
 * the page appears, a tracking event is recorded. Errors raised during construction are logged
 * instead of thrown. Dispose detaches the Appearing handler before the base dispose runs.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::Xamarin.Forms;
using global::Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TagsListPage : global::ElroTra.Mobile.Client.UI.BasePage<global::ElroTra.Mobile.Client.UI.TagsListPageViewModel>, global::System.IDisposable
    {
        public override TagsListPageViewModel ViewModel
        {
            get
            {
                // The as-cast yields null when BindingContext holds some other type.
                return BindingContext as TagsListPageViewModel;
            }

            set
            {
                BindingContext = value;
            }
        }

        public TagsListPage()
        {
            try
            {
                InitializeComponent();
                // Attached only after InitializeComponent succeeds; if that throws, the page never
                // tracks appearances.
                this.Appearing += Page_Appearing;
            }
            catch (Exception exc)
            {
                Client.Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, exc, false, "");
            }
        }

        private void Page_Appearing(object sender, EventArgs e)
        {
            try
            {
                Client.Code.EventTracker.TrackEvent(ElroTra.Proxies.Enums.MobileActionTypes.TagsEdit_Load_VideoDetails);
            }
            catch (Exception exc)
            {
                Client.Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, exc, true, "");
            }
        }

        public void Dispose()
        {
            // Detaching first keeps a disposed page from tracking further appearances.
            this.Appearing -= Page_Appearing;
            base.Dispose();
        }
    }
}
