// Stands in for the phone's screen: what the pages on it show, as text, and where a touch or typing lands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using Plugin.Badge.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElroTra.Device
{
    public class Screen
    {
        /// <summary>
        /// Row views made from each list's item template, kept so that a row keeps its state between looks.
        /// </summary>
        static readonly Dictionary<ItemsView, (DataTemplate Template, Dictionary<object, View> Views)> rows = new Dictionary<ItemsView, (DataTemplate, Dictionary<object, View>)>();

        readonly StringBuilder text = new StringBuilder();
        readonly List<(string Text, Element Element, Action Action)> spots = new List<(string, Element, Action)>();
        readonly List<(InputView Input, string[] Names)> fields = new List<(InputView, string[])>();
        string lastLabel;
        bool inRow;

        /// <summary>
        /// Reads the screen: the page, then the popups over it; only the top popup takes touches.
        /// </summary>
        public Screen()
        {
            var pages = Pages();
            var navigation = pages.OfType<NavigationPage>().LastOrDefault();
            var titled = navigation?.CurrentPage ?? pages.LastOrDefault();
            var title = new List<string>();
            var titleView = titled == null ? null : NavigationPage.GetTitleView(titled);
            if (titleView != null)
            {
                Walk(titleView, title);
            }
            else if (!string.IsNullOrEmpty(titled?.Title))
            {
                title.Add(titled.Title);
            }
            if (title.Count > 0)
            {
                Line((navigation?.Navigation.NavigationStack.Count > 1 ? "< " : "") + "== " + string.Join(" ", title) + " ==");
            }
            var toolbar = pages.SelectMany(p => p.ToolbarItems).Distinct().ToList();
            if (toolbar.Count > 0)
            {
                Line("toolbar: " + string.Join(" ", toolbar.Select(t => "[" + t.Text + "]")));
                spots.AddRange(toolbar.Select(t => (t.Text, (Element)t, (Action)(() => ((IMenuItemController)t).Activate()))));
            }
            foreach (var carousel in pages.OfType<CarouselPage>())
            {
                Line($"page {carousel.Children.IndexOf(carousel.CurrentPage) + 1} of {carousel.Children.Count}");
            }
            var content = new List<string>();
            if (pages.LastOrDefault() is ContentPage page)
            {
                Walk(page.Content, content);
            }
            content.ForEach(Line);
            foreach (var tabbed in pages.OfType<TabbedPage>())
            {
                Line("tabs: " + string.Join(" ", tabbed.Children.Select(t => "[" + t.Title + Badge(t) + (t == tabbed.CurrentPage ? "*" : "") + "]")));
                spots.AddRange(tabbed.Children.Select(t => (t.Title, (Element)t, (Action)(() => tabbed.CurrentPage = t))));
            }
            foreach (var popup in PopupNavigation.Instance.PopupStack)
            {
                Line("-- popup --");
                spots.Clear();
                fields.Clear();
                content.Clear();
                Walk(popup.Content, content);
                content.ForEach(Line);
            }
        }

        /// <summary>
        /// Reads one popup only, on one line: what it shows as it opens.
        /// </summary>
        public Screen(PopupPage popup)
        {
            var content = new List<string>();
            Walk(popup.Content, content);
            Line(string.Join(" ", content));
        }

        public string Text => text.ToString();

        /// <summary>
        /// The main page and the pages shown inside it, outermost first.
        /// </summary>
        public static List<Page> Pages()
        {
            var pages = new List<Page>();
            for (var page = Application.Current?.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                pages.Add(page);
            }
            return pages;
        }

        /// <summary>
        /// What a touch on the first thing showing the text does (an exact match first, then a partial one).
        /// </summary>
        public Action Touch(string target, bool hold)
        {
            // A touch finds its target by the text it shows, not by a point on the screen. Where
            // two things show the same text, the one read first takes the touch, while on a phone
            // the finger lands in one place.
            foreach (var exact in new[] { true, false })
            {
                foreach (var spot in spots.Where(s => Matches(s.Text, target, exact)))
                {
                    var action = hold ? Hold(spot.Element) : spot.Action ?? Tap(spot.Element);
                    if (action != null)
                    {
                        return action;
                    }
                }
            }
            throw new InvalidOperationException("nothing to " + (hold ? "hold" : "tap") + " at: " + target);
        }

        /// <summary>
        /// "FIELD TEXT": the longest leading words that name a field (placeholder, label before it, or x:Name) pick it.
        /// </summary>
        public void Type(string argument)
        {
            var words = argument.Split(' ');
            foreach (var exact in new[] { true, false })
            {
                for (int count = words.Length - 1; count > 0; count--)
                {
                    var name = string.Join(" ", words.Take(count));
                    var field = fields.FirstOrDefault(f => f.Names.Any(n => Matches(n, name, exact))).Input;
                    if (field != null)
                    {
                        // Typing sets the whole text in one step and then fires Completed, or the
                        // search button for a search bar, as if the keyboard's done key were
                        // pressed. On a phone the keyboard changes the text one keystroke at a
                        // time.
                        field.Text = string.Join(" ", words.Skip(count));
                        (field as Entry)?.SendCompleted();
                        (field as Editor)?.SendCompleted();
                        (field as ISearchBarController)?.OnSearchButtonPressed();
                        return;
                    }
                }
            }
            throw new InvalidOperationException("no field: " + argument);
        }

        static bool Matches(string shown, string target, bool exact) =>
            !string.IsNullOrEmpty(shown) && (exact ? string.Equals(shown.Trim(), target, StringComparison.OrdinalIgnoreCase) : shown.IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0);

        void Line(string line) => text.AppendLine(line);

        /// <summary>
        /// Shows a line and lets a touch find the element by the name (by default the line itself).
        /// </summary>
        void Show(string line, Element element, List<string> output, string name = null)
        {
            line = string.Join(" ", (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            if (line.Length > 0)
            {
                output.Add(line);
                spots.Add((name ?? line, element, null));
            }
        }

        void Walk(Element element, List<string> output)
        {
            // Every visible element in the tree is read, whatever its position or size: nothing is
            // clipped or scrolled out of sight. On a phone, only what fits on the screen is seen,
            // and a long page must be scrolled first.
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    Show(label.Text ?? label.FormattedText?.ToString(), label, output);
                    lastLabel = label.Text ?? lastLabel;
                    return;
                case Button button:
                    var caption = string.IsNullOrEmpty(button.Text) ? button.StyleId ?? "button" : button.Text;
                    Show("[" + caption + "]", button, output, caption);
                    return;
                case InputView input:
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;
                    output.Add("<" + (placeholder ?? lastLabel ?? input.StyleId) + ": " + input.Text + ">");
                    fields.Add((input, new[] { placeholder, lastLabel, input.StyleId }));
                    return;
                case Switch toggle:
                    output.Add("<" + lastLabel + ": " + (toggle.IsToggled ? "on" : "off") + ">");
                    spots.Add((lastLabel, toggle, null));
                    return;
                case Image image when ImageName(image) is string name:
                    if (inRow && TapOf(image) == null && TapOf(image.Parent) == null)
                    {
                        return;
                    }
                    Show("(image " + name + ")", image, output, name);
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                    {
                        output.Add("(busy)");
                    }
                    return;
                case ItemsView items:
                    Walk(Attach((items as StructuredItemsView)?.Header, items), output);
                    var list = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    if (list.Count == 0)
                    {
                        Walk(Attach(items.EmptyView, items), output);
                    }
                    foreach (var item in list)
                    {
                        ShowRow(RowView(items, item), output);
                    }
                    Walk(Attach((items as StructuredItemsView)?.Footer, items), output);
                    return;
                case ListView listView:
                    foreach (Cell cell in ((ITemplatedItemsView<Cell>)listView).TemplatedItems)
                    {
                        ShowRow(((ViewCell)cell).View, output);
                    }
                    return;
            }
            var before = output.Count;
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, output);
            }
            if (output.Count == before && element.StyleId != null && TapOf(element) != null)
            {
                Show("[" + element.StyleId + "]", element, output, element.StyleId);
            }
        }

        /// <summary>
        /// A file image by its file; another by its x:Name, else its embedded resource's file or its URL's last part.
        /// </summary>
        static string ImageName(Image image)
        {
            switch (image.Source)
            {
                case FileImageSource file:
                    return file.File;
                case ImageSource _ when image.StyleId != null:
                    return image.StyleId;
                case StreamImageSource stream when ResourceName(stream.Stream) is string resource:
                    return string.Join(".", resource.Split('.').TakeLast(2));
                case UriImageSource uri:
                    return uri.Uri.Segments.Last();
            }
            return null;
        }

        /// <summary>
        /// ImageSource.FromResource keeps the resource's name in the function that opens its stream.
        /// </summary>
        static string ResourceName(Delegate function) =>
            function?.Target?.GetType().GetFields().Select(f => f.GetValue(function.Target)).Select(v => v as string ?? ResourceName(v as Delegate)).FirstOrDefault(n => n != null);

        static string Badge(Page page) => string.IsNullOrEmpty(TabBadge.GetBadgeText(page)) ? "" : " (" + TabBadge.GetBadgeText(page) + ")";

        /// <summary>
        /// A list row shows as one line, its texts joined; its pictures only where they take a tap.
        /// </summary>
        void ShowRow(View row, List<string> output)
        {
            var texts = new List<string>();
            inRow = true;
            Walk(row, texts);
            inRow = false;
            output.Add("- " + string.Join(" | ", texts));
        }

        /// <summary>
        /// As the renderer does for a list's header, footer and empty views: they take the list's binding context.
        /// </summary>
        static View Attach(object content, ItemsView items)
        {
            if (content is View view)
            {
                view.Parent = view.Parent ?? items;
                BindableObject.SetInheritedBindingContext(view, items.BindingContext);
            }
            return content as View;
        }

        static View RowView(ItemsView items, object item)
        {
            // Each row view is made once per item object and kept until the list's item template
            // changes. A list renderer on Android instead reuses a few views for the rows scrolled
            // into sight. Two items that are equal but are different objects get separate views
            // here.
            if (!rows.TryGetValue(items, out var made) || made.Template != items.ItemTemplate)
            {
                rows[items] = made = (items.ItemTemplate, new Dictionary<object, View>(ReferenceEqualityComparer.Instance));
            }
            if (!made.Views.TryGetValue(item, out var view))
            {
                view = (View)items.ItemTemplate.CreateContent(item, items);
                view.BindingContext = item;
                view.Parent = items;
                made.Views[item] = view;
            }
            return view;
        }

        /// <summary>
        /// A tap goes to the innermost thing under the finger that takes it.
        /// </summary>
        static Action Tap(Element element)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                var action = TapOf(e);
                if (action != null || e is Button)
                {
                    return action;
                }
            }
            return null;
        }

        /// <summary>
        /// What takes a tap: a button, a switch, a tap gesture (the app's Gesture.TapCommand adds one), or a list row.
        /// </summary>
        static Action TapOf(Element e)
        {
            switch (e)
            {
                case Button button:
                    return button.IsEnabled ? button.SendClicked : null;
                case Switch toggle:
                    return () => toggle.IsToggled = !toggle.IsToggled;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    return () => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
                case ViewCell cell when cell.Parent is ListView listView:
                    return () => listView.NotifyRowTapped(((ITemplatedItemsView<Cell>)listView).TemplatedItems.GetGlobalIndexOfItem(cell.BindingContext), cell);
            }
            if (e.Parent is SelectableItemsView list && list.SelectionMode != SelectionMode.None)
            {
                return () => list.SelectedItem = e.BindingContext;
            }
            return null;
        }

        static Action Hold(Element element)
        {
            // A hold runs the nearest long-press command up the tree at once, with no time held
            // down, and nothing in between receives the touch.
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e.GetValue(Gesture.LongPressCommandProperty) is ICommand command)
                {
                    return () => command.Execute(e.GetValue(Gesture.LongPressCommandParameterProperty));
                }
            }
            return null;
        }
    }
}
