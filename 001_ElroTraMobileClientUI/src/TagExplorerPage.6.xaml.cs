using System;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElroTra.Mobile.Client.UI
{
    public partial class TagExplorerPage : BasePage<TagExplorerPageViewModel>, IDisposable
    {
        /// <summary>
        /// The template factory runs once for each realized row, so every row gets its own controls
        /// and bindings.
        /// </summary>
        private DataTemplate CreateTagTemplate()
        {
            return new DataTemplate(() =>
            {
                // The 10-unit left column and 5-unit top row only add spacing; all content sits in
                // row 1, so the star-sized middle column takes the width left over from the fixed
                // 10 and 50.
                Grid grid = new Grid()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Parse("10") },
                        new ColumnDefinition(),
                        new ColumnDefinition { Width = GridLength.Parse("50") }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Parse("5") },
                        new RowDefinition()
                    }
                };

                StackLayout selectedLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                Grid.SetColumn(selectedLayout, 1);
                Grid.SetRow(selectedLayout, 1);

                // The command is read from the page-level TagExplorer's BindingContext, not from
                // the row, because each row's BindingContext is a TagScore; the tap hands that
                // row's TagScore to the command.
                selectedLayout.SetBinding(Gesture.TapCommandProperty, new Binding() { Source = TagExplorer, Path = $"BindingContext.ItemSelectedCommand" });
                selectedLayout.SetBinding(Gesture.TapCommandParameterProperty, new TypedBinding<TagScore, TagScore>((item) => (item, true), null, null));

                Image imgSelected = new Image
                {
                    Margin = new Thickness(5, 10, 10, 10),
                    HeightRequest = 30,
                    WidthRequest = 30,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                // The two-way binding is needed for the converter to follow the selection: the
                // handler listens for IsSelected changes on the item itself, so the checkbox image
                // is refreshed whenever IsSelected changes.
                imgSelected.SetBinding(Image.SourceProperty, new TypedBinding<TagScore, bool>((item) => (item.IsSelected, true), (item, itemisSelected) => item.IsSelected = itemisSelected, new[] { new Tuple<Func<TagScore, object>, string>((item) => item, nameof(TagScore.IsSelected)) })
                {
                    // Looked up with "as", so a missing or wrongly typed resource gives a null
                    // converter, and the bool would reach Image.Source without being converted.
                    Converter = Resources["isSelectedCheckboxImageSourceConverter"] as IValueConverter
                });
                selectedLayout.Children.Add(imgSelected);

                Label lblTags = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                lblTags.SetBinding(Label.TextProperty, new TypedBinding<TagScore, string>((item) => (item.Tag, true), (item, itemText) => item.Tag = itemText, new[] { new Tuple<Func<TagScore, object>, string>((item) => item, nameof(TagScore.Tag)) }));

                selectedLayout.Children.Add(lblTags);

                grid.Children.Add(selectedLayout);

                StackLayout contextMenuLayout = new StackLayout();

                Grid.SetColumn(contextMenuLayout, 2);
                Grid.SetRow(contextMenuLayout, 1);

                contextMenuLayout.SetBinding(Gesture.TapCommandProperty, new Binding()
                {
                    Source = TagExplorer,
                    Path = "BindingContext.ContextMenuCommand",
                });

                // As with selection, the row's TagScore is passed so the context menu opens for
                // that tag.
                contextMenuLayout.SetBinding(Gesture.TapCommandParameterProperty, new TypedBinding<TagScore, TagScore>((item) => (item, true), null, null));

                Image imgSelectedContextMenu = new Image
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    HeightRequest = 30,
                    Source = new ImageSourceConverter().ConvertFromInvariantString("EllipsesVertical") as ImageSource,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };

                contextMenuLayout.Children.Add(imgSelectedContextMenu);

                grid.Children.Add(contextMenuLayout);

                return grid;
            });
        }
    }
}
