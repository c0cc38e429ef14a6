using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Extensions;
using ElroTra.Mobile.Client.ViewModels;
using ElroTra.Mobile.Data.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Numerics;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagExplorerPage : BasePage<TagExplorerPageViewModel>, IDisposable
    {
        #region Members
        #endregion

        #region Constructors

        public TagExplorerPage() : base()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
        }
        #endregion

        #region Methods
        #endregion

        #region Event Handlers

        private async void CheckboxTagsOptions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // NewItems is null for Reset and Remove notifications, so the empty fallback lets
                // both passes run without null checks.
                var tags = PreviewObservableCollection.GetNonNullEntities(e.NewItems?.OfType<TagScore>() ?? Enumerable.Empty<TagScore>());
                if (tags.Any())
                {
                    foreach (var tag in tags)
                    {
                        tag.IsSelected = true;
                    }
                }

                // Removed items are cleared after added items are marked. On a Replace that
                // carries the same tag in both lists, that tag ends up unselected.
                var removedTags = PreviewObservableCollection.GetNonNullEntities(e.OldItems?.OfType<TagScore>() ?? Enumerable.Empty<TagScore>());
                if (removedTags.Any())
                {
                    foreach (var tag in removedTags)
                    {
                        tag.IsSelected = false;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Awaiting a completed task finishes synchronously, so the handler keeps its async
            // void signature without yielding.
            await Task.CompletedTask;
        }

        private void PreviewObservableCollection_ItemUpdated(object sender, System.Linq.Expressions.Expression<Func<TagScore, bool>> where, TagScore itemUpdated)
        {
            if (itemUpdated != null)
            {
                // IndexOf matches by the TagScore's equality, so the list entry found may be a
                // different instance whose Tag text is overwritten.
                var itemIndex = PreviewObservableCollection.IndexOf(itemUpdated);
                if (PreviewObservableCollection[itemIndex] != null)
                    PreviewObservableCollection[itemIndex].Tag = itemUpdated.Tag;
            }
        }

        #endregion
    }
}
