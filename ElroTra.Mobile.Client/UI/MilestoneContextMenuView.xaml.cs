/*
 * Context menu view whose XAML-built content binds to the milestones list page view model passed
 * in at construction.
 */
using System.Runtime.CompilerServices;
using Rg.Plugins.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Services;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MilestoneContextMenuView : ContentView
    {
		public MilestoneContextMenuView(MilestonesListPageViewModel viewModel)
        {
            InitializeComponent();

			// Set after InitializeComponent so the XAML-created child elements exist and inherit
			// this view model as their binding context.
			this.BindingContext = viewModel;
        }
    }
}
