/*
 * Xamarin.Forms page for the tag-lists list: the constructor builds the XAML UI and subscribes to
 * Appearing, so a load event is tracked every time the page appears, and Dispose removes that
 * subscription before base cleanup. Exceptions in construction and tracking are logged, not
 * rethrown.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagListsListPage : BasePage<TagListsListPageViewModel>, IDisposable
    {
        /// <summary>
        /// The view model lives in BindingContext, so the getter returns null when the
        /// BindingContext is another type.
        /// </summary>
        public override TagListsListPageViewModel ViewModel { get => BindingContext as TagListsListPageViewModel; set => BindingContext = value; }

        public TagListsListPage()
        {
            try
            {
                InitializeComponent();
                // If InitializeComponent throws, this line is skipped and the handler is never
                // attached.
                Appearing += Page_Appearing;
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
        }
        private void Page_Appearing(object sender, EventArgs e)
        {
            try
            {
                EventTracker.TrackEvent(MobileActionTypes.TagLists_List_Load);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }
        /// <summary>
        /// Declared with new, so this runs only when called through a TagListsListPage reference,
        /// not through the base type.
        /// </summary>
        public new void Dispose()
        {
            Appearing -= Page_Appearing;

            base.Dispose();
        }
    }
}
