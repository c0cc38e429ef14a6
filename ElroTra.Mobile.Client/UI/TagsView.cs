/*
 * Shows a bound tag collection as chips, merges in tags added locally and hides tags removed
 * locally. Assigning TagItems clears both local lists and rebuilds. Changing IsRanked or
 * TagRemoveAction, or calling AddTag or RemoveTag, rebuilds with the local lists kept. Each
 * rebuild discards every chip and creates new ones with new tap recognizers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Wrapping flow of TagView items: ranked tags (TagRank above 0) when IsRanked, else the
    /// unranked ones. Tags added or removed here show at once, before the list they come from
    /// changes.
    /// </summary>
    public class TagsView : ContentView
    {
        /// <summary>
        /// Fires only when a new value is assigned; changes inside the same collection do not
        /// trigger a rebuild.
        /// </summary>
        public static readonly BindableProperty TagItemsProperty = BindableProperty.Create(nameof(TagItems), typeof(IEnumerable), typeof(TagsView), null, propertyChanged: (b, o, n) => ((TagsView)b).Reset());
        public static readonly BindableProperty IsRankedProperty = BindableProperty.Create(nameof(IsRanked), typeof(bool), typeof(TagsView), false, propertyChanged: (b, o, n) => ((TagsView)b).ForceReload());
        public static readonly BindableProperty TagTappedCommandProperty = BindableProperty.Create(nameof(TagTappedCommand), typeof(ICommand), typeof(TagsView));
        public static readonly BindableProperty ShowEntryBoxProperty = BindableProperty.Create(nameof(ShowEntryBox), typeof(bool), typeof(TagsView), false);

        public IEnumerable TagItems
        {
            get { return (IEnumerable)GetValue(TagItemsProperty); }
            set { SetValue(TagItemsProperty, value); }
        }

        public bool IsRanked
        {
            get { return (bool)GetValue(IsRankedProperty); }
            set { SetValue(IsRankedProperty, value); }
        }

        public ICommand TagTappedCommand
        {
            get { return (ICommand)GetValue(TagTappedCommandProperty); }
            set { SetValue(TagTappedCommandProperty, value); }
        }

        public bool ShowEntryBox
        {
            get { return (bool)GetValue(ShowEntryBoxProperty); }
            set { SetValue(ShowEntryBoxProperty, value); }
        }

        /// <summary>
        /// Called with the tag whose remove image was tapped (after it is hidden here); the image
        /// shows only when it is set.
        /// </summary>
        public Action<object> TagRemoveAction
        {
            get { return _tagRemoveAction; }
            // Rebuilding here makes the remove images appear or vanish on the current chips at
            // once.
            set { _tagRemoveAction = value; ForceReload(); }
        }

        private Action<object> _tagRemoveAction;

        private readonly FlexLayout _layout = new FlexLayout { Wrap = FlexWrap.Wrap };
        private List<Tag> _added = new List<Tag>();
        private List<string> _removed = new List<string>();

        public TagsView()
        {
            Content = _layout;
        }

        public void AddTag(string tagValue)
        {
            // Re-adding a value that was removed shows it again; for example, remove "cat" and
            // then add "cat".
            _removed.Remove(tagValue);
            _added.Add(new VideoTag { TagValue = tagValue });
            ForceReload();
        }

        public void RemoveTag(object tag)
        {
            var tagValue = (tag as Tag)?.TagValue;
            // Drops the value from the local adds and also hides any source tag with that value.
            _added.RemoveAll(t => t.TagValue == tagValue);
            _removed.Add(tagValue);
            ForceReload();
        }

        public void ForceReload()
        {
            // Elements that are not Tag are skipped, and a null TagItems acts as an empty list.
            var source = TagItems?.OfType<Tag>().ToList() ?? new List<Tag>();
            // A source tag wins over a local add with the same value; for example, source "cat"
            // plus added "cat" shows only the source one. The removed filter applies to both.
            var tags = source.Concat(_added.Where(a => !source.Any(s => s.TagValue == a.TagValue)))
                .Where(t => !_removed.Contains(t.TagValue) && (IsRanked ? t.TagRank > 0 : t.TagRank == 0));

            _layout.Children.Clear();
            foreach (var tag in tags)
            {
                var tagView = new TagView { BindingContext = tag };
                // Each chip's command captures its own tag, so a tap reports that chip's tag.
                tagView.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => TagTappedCommand?.Execute(tag)) });
                tagView.TagRemoveImg.IsVisible = TagRemoveAction != null;
                // The chip is hidden first, then the action is given the same tag object.
                tagView.TagRemoveImg.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { RemoveTag(tag); TagRemoveAction?.Invoke(tag); }) });
                _layout.Children.Add(tagView);
            }
        }

        private void Reset()
        {
            // Assigns new lists instead of clearing the old ones.
            _added = new List<Tag>();
            _removed = new List<string>();
            ForceReload();
        }
    }
}
