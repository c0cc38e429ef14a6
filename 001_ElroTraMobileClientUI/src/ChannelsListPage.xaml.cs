using System;
using System.Reflection;
using Rg.Plugins.Popup.Extensions;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Methods;
using ElroTra.Mobile.Client.UI.General;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ElroTra.Mobile.Client.UI.BasePage<ElroTra.Mobile.Client.UI.AddVideosPageViewModel>;
using static ElroTra.Mobile.Client.UI.BasePage<ElroTra.Mobile.Client.UI.WizardAddChannelPageViewModel>;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChannelsListPage : BasePage<ChannelsListPageViewModel>
    {
        /// <summary>
        /// The view model is never stored separately; it lives in BindingContext, so setting it
        /// rebinds the XAML and reading it gives null when the context holds another type.
        /// </summary>
        public override ChannelsListPageViewModel ViewModel
        {
            get => BindingContext as ChannelsListPageViewModel;
            set => BindingContext = value;
        }

        public ChannelsListPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // A failed layout build is only logged, so the page is still returned, possibly
                // with no content.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }


        }
    }
}
