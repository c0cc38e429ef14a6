/*
 * Builds, in code, the view for one related-tag row: a grid whose middle cell holds a checkbox
 * image and the tag text, and whose right cell holds a menu icon. Both cells bind their tap
 * command to commands on the TagExplorerPage found in parentValues and pass the row's item as the
 * parameter. The checkbox image's converter comes from the nearest resources that define it,
 * falling back to the application's resources.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using ElroTra.Mobile.Client;
using System.Linq;
using System.Runtime.CompilerServices;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElroTra.Mobile.Data.Models;
using FFImageLoading.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public partial class TagExplorerPage : BasePage<TagExplorerPageViewModel>
    {
        private sealed partial class RelatedTagsTemplate
        {
            internal object LoadDataTemplate()
            {
                // The page is the binding source for both tap commands, so the row's taps reach
                // the page's view model instead of the item.
                var page = parentValues.OfType<TagExplorerPage>().FirstOrDefault();

                // The columns are a 10-unit left gutter, a star column for the tag, and a 50-unit
                // menu column; the rows are a 5-unit top spacer and the content row.
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
                grid.RowDefinitions.Add(new RowDefinition());

                var tagLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetColumn(tagLayout, 1);
                Grid.SetRow(tagLayout, 1);
                tagLayout.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: page));
                // "." passes the row's own item, so the command knows which tag was tapped.
                tagLayout.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));

                object converter = null;
                // Elements are searched in parentValues order and the first dictionary holding the
                // key wins. A failed TryGetValue leaves converter null, so the loop keeps going.
                foreach (var parent in parentValues.OfType<VisualElement>())
                {
                    if (parent.Resources != null && parent.Resources.TryGetValue("isSelectedCheckboxImageSourceConverter", out converter))
                        break;
                }
                // If no element or the application defines the key, the cast yields null and the
                // image binding gets IsSelected with no converter.
                if (converter == null)
                    Application.Current?.Resources?.TryGetValue("isSelectedCheckboxImageSourceConverter", out converter);

                var checkboxImage = new Image
                {
                    Margin = new Thickness(5, 10, 10, 10),
                    HeightRequest = 30,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                checkboxImage.SetBinding(Image.SourceProperty, new Binding("IsSelected", converter: converter as IValueConverter));
                tagLayout.Children.Add(checkboxImage);

                var tagLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                tagLabel.SetBinding(Label.TextProperty, new Binding("Tag"));
                tagLayout.Children.Add(tagLabel);

                grid.Children.Add(tagLayout);

                var menuLayout = new StackLayout();
                Grid.SetColumn(menuLayout, 2);
                Grid.SetRow(menuLayout, 1);
                // The menu cell passes the same item to a separate context-menu command.
                menuLayout.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ContextMenuCommand", source: page));
                menuLayout.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));

                var menuImage = new Image
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    HeightRequest = 30,
                    Source = "EllipsesVertical",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                menuLayout.Children.Add(menuImage);

                grid.Children.Add(menuLayout);

                return grid;
            }
        }
    }
}
