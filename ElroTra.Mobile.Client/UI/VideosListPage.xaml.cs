/*
 * Uses the page's view model as its binding context. The constructor loads the XAML, gives the
 * list a row template built in code, and hides the badge each time the page appears.
 */
using System;
using ElroTra.Mobile.Client.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideosListPage : BasePage<VideosListPageViewModel>
    {
        public override VideosListPageViewModel ViewModel
        {
            get => base.BindingContext as VideosListPageViewModel;
            set => base.BindingContext = value;
        }

        public VideosListPage()
        {
            InitializeComponent();
            // This runs after InitializeComponent, which creates VideosCollection. The factory is
            // called once per row, so each row gets its own controls and name scope.
            VideosCollection.ItemTemplate = new DataTemplate(LoadDataTemplate);
            Appearing += VideosListPage_Appearing;
        }

        void VideosListPage_Appearing(object sender, System.EventArgs e)
        {
            ViewModel.HideBadge();
        }
    }
}
