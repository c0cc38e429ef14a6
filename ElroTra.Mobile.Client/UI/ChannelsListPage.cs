/*
 * Channels list page whose ViewModel property is stored in BindingContext, so ViewModel and the
 * XAML bindings share one object.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChannelsListPage : BasePage<ChannelsListPageViewModel>
    {
        public override ChannelsListPageViewModel ViewModel
        {
            // Yields null when BindingContext holds any other type.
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
                // The exception is logged and swallowed, so construction still finishes even if
                // loading the XAML fails.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }


        }
    }
}
