/*
 * Builds in code the view for one row of the milestones list. The row is a three-column grid
 * holding a 45-unit cached thumbnail, a stack with a bold title and a summary, and a column with
 * the achieved date above an ellipsis image. LoadDataTemplate builds the tree. While building it,
 * FindNamed and FindResource search parentValues for the element named MilestonesList and for the
 * two converters; FindResource then falls back to application resources. parentValues must be
 * filled before LoadDataTemplate runs, because both lookups read it at that moment. The thumbnail,
 * the text stack and the menu column each pass the row's own item as their command parameter.
 */
using ElroTra.Mobile.Client.Code;
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public partial class MilestonesListPage : BasePage<MilestonesListPageViewModel>, IDisposable
    {
        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// Enclosing objects that both lookups walk in order, where the first match wins. If it
            /// is null, FindNamed finds nothing and FindResource goes straight to application
            /// resources.
            /// </summary>
            internal object[] parentValues;
            internal MilestonesListPage root;

            /// <summary>
            /// Each call returns a new Grid, so every row gets its own controls and bindings.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                // Gives the row a fresh name scope, separate from the scopes that FindNamed
                // searches.
                NameScope.SetNameScope(grid, new NameScope());
                grid.SetValue(View.MarginProperty, new Thickness(0, 5, 0, 0));
                // The columns are 70 fixed for the thumbnail, a middle column with the default
                // width that takes the remaining space, and 50 fixed for the date and menu. Rows 0
                // and 2 are 5 and 25 units high, and every child is placed in row 1.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });

                var thumbnail = new CachedImage();
                thumbnail.SetValue(Grid.RowProperty, 1);
                // The source is the MilestonesList element rather than the row's item, so the
                // "BindingContext." path reaches the commands on that element's context. The
                // parameter binding "." supplies the row's item.
                thumbnail.SetBinding(Gesture.LongPressCommandProperty, new Binding("BindingContext.ItemLongPressedCommand", source: FindNamed("MilestonesList")));
                thumbnail.SetBinding(Gesture.LongPressCommandParameterProperty, new Binding("."));
                thumbnail.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: FindNamed("MilestonesList")));
                thumbnail.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));
                thumbnail.SetValue(VisualElement.HeightRequestProperty, 45d);
                thumbnail.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                // The "as" cast leaves the converter null when the key is missing or holds
                // something other than an IValueConverter.
                thumbnail.SetBinding(CachedImage.SourceProperty, new Binding("ThumbnailUrl45", converter: FindResource("ffImageSourceConverter") as IValueConverter));
                thumbnail.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                thumbnail.SetValue(VisualElement.WidthRequestProperty, 45d);
                grid.Children.Add(thumbnail);

                var textStack = new StackLayout();
                // The text stack takes the same tap and long-press commands as the thumbnail, so
                // either area acts on the item.
                textStack.SetValue(Grid.RowProperty, 1);
                textStack.SetValue(Grid.ColumnProperty, 1);
                textStack.SetBinding(Gesture.LongPressCommandProperty, new Binding("BindingContext.ItemLongPressedCommand", source: FindNamed("MilestonesList")));
                textStack.SetBinding(Gesture.LongPressCommandParameterProperty, new Binding("."));
                textStack.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: FindNamed("MilestonesList")));
                textStack.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));

                var titleLabel = new Label();
                titleLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
                titleLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
                titleLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                titleLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                // Equal red, green and blue channels give a fixed grey. Unlike the summary and
                // date colours, it does not follow theme resources.
                titleLabel.SetValue(Label.TextColorProperty, new Xamarin.Forms.Color(0.3294117748737335, 0.3294117748737335, 0.3294117748737335, 1d));
                titleLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
                textStack.Children.Add(titleLabel);

                var summaryLabel = new Label();
                summaryLabel.SetValue(View.MarginProperty, new Thickness(0, 5, 0, 0));
                summaryLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
                summaryLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                summaryLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
                summaryLabel.SetBinding(Label.TextProperty, new Binding("Summary"));
                // SetDynamicResource re-applies the colour whenever the resource under this key is
                // replaced.
                summaryLabel.SetDynamicResource(Label.TextColorProperty, "TextColor_ApplicationBackgroundColor");
                summaryLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
                textStack.Children.Add(summaryLabel);
                grid.Children.Add(textStack);

                var menuStack = new StackLayout();
                menuStack.SetValue(Grid.RowProperty, 1);
                menuStack.SetValue(Grid.ColumnProperty, 2);
                // The menu column binds only a tap, to ContextMenuCommand, and has no long-press
                // command.
                menuStack.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ContextMenuCommand", source: FindNamed("MilestonesList")));
                menuStack.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));

                var dateLabel = new Label();
                dateLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
                dateLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
                // DateAchieved is shown through the converter found under this key, which is
                // looked up the same way as the image converter.
                dateLabel.SetBinding(Label.TextProperty, new Binding("DateAchieved", converter: FindResource("timespanToFriendlyStringConverter") as IValueConverter));
                dateLabel.SetDynamicResource(Label.TextColorProperty, "TextColorLight_ApplicationBackgroundColor");
                dateLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Start);
                menuStack.Children.Add(dateLabel);

                var menuImage = new Image();
                menuImage.SetValue(VisualElement.HeightRequestProperty, 30d);
                menuImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
                // Loads a bundled image file by name, not through a binding.
                menuImage.SetValue(Image.SourceProperty, ImageSource.FromFile("EllipsesVertical"));
                menuImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
                menuStack.Children.Add(menuImage);
                grid.Children.Add(menuStack);
                return grid;
            }

            /// <summary>
            /// Checks the name scope of each parent that is a BindableObject and returns the first
            /// non-null match. Parents that are not bindable, or have no scope, are skipped, and
            /// the method returns null when nothing matches.
            /// </summary>
            private object FindNamed(string name)
            {
                if (parentValues == null)
                    return null;

                foreach (var parent in parentValues)
                {
                    var scope = parent is BindableObject bindable ? NameScope.GetNameScope(bindable) : null;
                    var found = scope?.FindByName(name);
                    if (found != null)
                        return found;
                }
                return null;
            }

            /// <summary>
            /// Searches the resource dictionaries of parents that are VisualElements in order, then
            /// the application's resources, and returns null if the key is found nowhere.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // Fallback to application-wide resources when no parent holds the key, or when
                // parentValues is null.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                return null;
            }
        }
    }
}
