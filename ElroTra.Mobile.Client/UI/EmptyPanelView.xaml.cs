/*
 * Builds a view from compiled XAML, and logs any failure while loading it instead of rethrowing
 * it.
 */
using ElroTra.Mobile.Client.Code;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmptyPanelView : BaseView
    {
        public EmptyPanelView()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception ex1)
            {
                // Because the exception is swallowed, the caller may get a partly built view. The
                // log entry names the declaring type and this constructor.
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, ex1, true);
            }
        }
    }
}
