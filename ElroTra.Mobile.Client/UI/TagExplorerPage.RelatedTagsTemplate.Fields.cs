/*
 * Gives the nested related-tags template two internal fields, an object array and a
 * TagExplorerPage reference, readable across the assembly.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public partial class TagExplorerPage : BasePage<TagExplorerPageViewModel>, IDisposable
    {
        private sealed partial class RelatedTagsTemplate {
            internal object[] parentValues;
            internal global::ElroTra.Mobile.Client.UI.TagExplorerPage root;
        }
    }
}
