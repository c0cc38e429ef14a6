/*
 * Loads the view's compiled XAML and exposes its remove image through a public field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagView : ContentView
    {
        public FFImageLoading.Forms.CachedImage TagRemoveImg;

        public TagView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the named element; before that call
            // it is null.
            TagRemoveImg = TagRemoveImage;
        }
    }
}
