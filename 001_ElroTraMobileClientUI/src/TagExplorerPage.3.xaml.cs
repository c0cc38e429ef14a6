using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public partial class TagExplorerPage : BasePage<TagExplorerPageViewModel>, IDisposable
    {
        /// <summary>
        /// Loads the page's XAML first, then resolves named elements; FindByName only finds names
        /// once the XAML has been loaded, so this order must hold.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml<TagExplorerPage>(this, typeof(TagExplorerPage));
            // Returns null if no element is registered under this exact name.
            TagExplorer = global::Xamarin.Forms.NameScopeExtensions.FindByName<BasePage<TagExplorerPageViewModel>>(this, "TagExplorer");
            TempTest = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.SearchBar>(this, "TempTest");
        }

        private sealed partial class gc {
            internal object[] parentValues;
            internal global::ElroTra.Mobile.Client.UI.TagExplorerPage root;
        }
    }
}
