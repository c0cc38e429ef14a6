/*
 * Defines a page whose view model lives in its binding context, with its layout loaded from
 * compiled XAML.
 */
#pragma warning disable RECS0108 // Warns about static fields in generic types
#pragma warning disable CS1591
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BestPracticesPage : BasePage<BestPracticesPageViewModel>
    {
        /// <summary>
        /// The view model is not stored separately: the getter casts BindingContext and returns
        /// null when that context is not a BestPracticesPageViewModel.
        /// </summary>
        public override BestPracticesPageViewModel ViewModel
        {
            get => base.BindingContext as BestPracticesPageViewModel;
            set => base.BindingContext = value;
        }

        public BestPracticesPage()
        {
            InitializeComponent();
        }
    }
}
