using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Extensions;
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagExplorerPage : BasePage<TagExplorerPageViewModel>, IDisposable
    {
        /// <summary>
        /// Flips the collapsible area and sets the eye icon to show the action the next tap will
        /// take.
        /// </summary>
        private void ToggleCollapsedAreaContent()
        {
            if (MainLayout.IsVisible)
            {
                MainLayout.IsVisible = false;
                ToggleCollapsedAreaTool.ImageSource = "ic_eye_show_purple";
                return;
            }
            MainLayout.IsVisible = true;
            ToggleCollapsedAreaTool.ImageSource = "ic_eye_hide_purple";
        }

        private void InputBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var view = (Editor)sender;
            var scroll_view = (ScrollView)view.Parent;
            // One spare line beyond the typed ones, never fewer than line_min. For example, "a\nb"
            // gives 3 lines, raised to 4, so the height is 72.
            var line_count = Math.Max(line_min, view.Text.Split('\n').Length + 1);
            var new_height = line_count * line_spacing;
            // The number of lines that fill half the visible scroll area. For example, a height of
            // 90 gives 90 / 36 = 2.
            var half_scroll_height = (int)(scroll_view.Height / (2.0 * line_spacing));
            var pre_lines = view.Text.Substring(0, view.CursorPosition).Split('\n');
            var request_line = pre_lines.Length - 1;
            // Keeps the cursor line near the vertical middle. For example, cursor line 5 with half
            // 2 scrolls to 3 * 18 = 54. Lines above the middle stay at 0.
            var scroll_height = Math.Max(0, request_line - half_scroll_height) * line_spacing;
            scroll_view.ScrollToAsync(0, scroll_height, false);
            // The editor only grows while typing. Shrinking happens on unfocus.
            if (new_height > scroll_view.HeightRequest)
            {
                view.HeightRequest = new_height;
            }
        }

        private void InputBox_Unfocused(object sender, FocusEventArgs e)
        {
            var view = (Editor)sender;
            // Unfocusing collapses the editor back to line_min lines, which is 4 * 18 = 72.
            view.HeightRequest = line_min * line_spacing;
        }

        private void AppendSelectedTags()
        {
            var selected_tags = ViewModel.Output.RelatedTags;
            if (selected_tags.Count == 0) return;
            var current_text = TagInput.Text;
            var output_tags = new List<string>();
            foreach (var tag in selected_tags)
            {
                if (!string.IsNullOrWhiteSpace(tag.Tag))
                {
                    output_tags.Add(tag.Tag);
                }
            }
            // Removes each hashtag together with its following space. A hashtag at the end of the
            // text is removed up to the end. For example, "a #b c" becomes "a c".
            while (current_text.Contains("#"))
            {
                var start_index = current_text.IndexOf("#");
                var end_index = current_text.IndexOf(" ", start_index);
                if (end_index == -1) end_index = current_text.Length - 1;
                var remove_length = 1 + end_index - start_index;
                current_text = current_text.Remove(start_index, remove_length);
            }
            var result = string.Join(" ", output_tags);
            if (current_text.Length > 0)
            {
                // Text that is only whitespace is dropped, so the result holds just the tags.
                if (!string.IsNullOrWhiteSpace(current_text))
                {
                    result = current_text.TrimEnd() + " " + result;
                }
            }
            TagInput.Text = result;
            // Clearing the selection means the next append adds only newly selected tags.
            ViewModel.Output.RelatedTags.Clear();
        }

        private void SetVisual_SelectRelatedTags()
        {
        }

        private static DataTemplate CreateRelatedTagTemplate()
        {
            return new DataTemplate(() =>
            {
                var select_box = new CheckBox();
                select_box.SetBinding(CheckBox.IsCheckedProperty, nameof(TagScore.IsSelected), BindingMode.TwoWay);
                var tag_label = new Label();
                tag_label.SetBinding(Label.TextProperty, nameof(TagScore.Tag));
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { select_box, tag_label }
                };
                var tap = new TapGestureRecognizer();
                // The tap passes the bound item itself as its command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);
                return layout;
            });
        }

        private int line_min = 4;
        private int line_spacing = 18;

        public void Dispose()
        {
            ViewModel.Dispose();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Task.Run(() => AppendSelectedTags());
        }
    }
}
