/*
 * Runs the tag explorer page. A search phrase goes to TagExplorerService, and the TagExplorer it
 * returns becomes Item. The user toggles its scored tags (TagScores) and related tags
 * (AutoCompleteTags), and a counter drives the footer button label. The footer button either
 * copies the selected tag texts to the video whose Tags tab opened the page, through that page's
 * view model, or hands them to a cached copy popup. Each command handler clears its own command on
 * entry and sets a new one in finally, so a second tap has nothing to run until the first call
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI;

/// <summary>
/// Implements IPageOrientationAware so the page can report orientation changes through
/// PageOrientationUpdated.
/// </summary>
public class TagExplorerPageViewModel : BasePageViewModel, IPageOrientationAware
{
    /// <summary>
    /// Set to true only when a search returns results, and to false on load and on an empty result.
    /// </summary>
    public static readonly BindableProperty HasPerformedSearchProperty = BindableProperty.Create(
        nameof(HasPerformedSearch), typeof(bool), typeof(TagExplorerPageViewModel), null, BindingMode.TwoWay);

    /// <summary>
    /// LoadViewModel does not reset this text, so after a search with no results the no-results
    /// message stays until it is replaced.
    /// </summary>
    public static readonly BindableProperty InstructionsProperty = BindableProperty.Create(
        nameof(Instructions), typeof(string), typeof(TagExplorerPageViewModel), "Enter a tag above to explore.", BindingMode.TwoWay);

    public static readonly BindableProperty ItemProperty = BindableProperty.Create(
        nameof(Item), typeof(TagExplorer), typeof(TagExplorerPageViewModel), null, BindingMode.TwoWay);

    public static readonly BindableProperty ItemSelectedCommandProperty =
        BindableProperty.Create(nameof(ItemSelectedCommand), typeof(ICommand), typeof(TagExplorerPageViewModel), null, BindingMode.TwoWay);

    public static readonly BindableProperty SearchCommandProperty = BindableProperty.Create(
        nameof(SearchCommand), typeof(ICommand), typeof(TagExplorerPageViewModel), null, BindingMode.TwoWay, null);

    public static readonly BindableProperty SearchPhraseProperty = BindableProperty.Create(
        nameof(SearchPhrase), typeof(string), typeof(TagExplorerPageViewModel), null, BindingMode.TwoWay);

    /// <summary>
    /// Kept in step with the IsSelected flags by ItemSelected adding or subtracting one per toggle,
    /// not by counting. Every reset to 0 therefore has to go with clearing the flags or Item.
    /// </summary>
    public static readonly BindableProperty SelectedItemsCountProperty = BindableProperty.Create(
        nameof(SelectedItemsCount), typeof(int), typeof(TagExplorerPageViewModel), null, BindingMode.TwoWay);

    /// <summary>
    /// Defaults to true, so the related tab shows first. TabTapped switches it.
    /// </summary>
    public static readonly BindableProperty ShowingRelatedTabProperty = BindableProperty.Create(
        nameof(ShowingRelatedTab), typeof(bool), typeof(TagExplorerPageViewModel), true, BindingMode.TwoWay);

    public static readonly BindableProperty TabTappedCommandProperty =
        BindableProperty.Create(nameof(TabTappedCommand), typeof(ICommand), typeof(TagExplorerPageViewModel), null, BindingMode.TwoWay);

    public static readonly BindableProperty UpgradeCommandProperty =
        BindableProperty.Create(nameof(UpgradeCommand), typeof(ICommand), typeof(TagExplorerPageViewModel), null, BindingMode.TwoWay);

    public static readonly BindableProperty CopyToVideoCommandProperty =
        BindableProperty.Create(nameof(CopyToVideoCommand), typeof(ICommand), typeof(CopyTagsPopupViewModel), null, BindingMode.TwoWay);

    /// <summary>
    /// Filled by CopyTags with the distinct selected tag texts just before CopyToVideo reads it.
    /// </summary>
    public static readonly BindableProperty TagsProperty = BindableProperty.Create(nameof(Tags), typeof(List<string>),
        typeof(TagExplorerPageViewModel), new List<string>(), BindingMode.TwoWay);

    /// <summary>
    /// The Tags tab the page was opened from; null when it was opened from the Menu.
    /// </summary>
    public VideoTagsPageViewModel _videoTagsPageViewModel;

    /// <summary>
    /// Created on the first copy made without a video and reused afterwards. Only its Tags are
    /// replaced on each copy.
    /// </summary>
    private CopyTagsPopup _copyTagsPopup;

    public bool HasPerformedSearch
    {
        get => (bool)GetValue(HasPerformedSearchProperty);
        set => SetValue(HasPerformedSearchProperty, value);
    }

    public string Instructions
    {
        get => (string)GetValue(InstructionsProperty);
        set => SetValue(InstructionsProperty, value);
    }

    public TagExplorer Item
    {
        get => (TagExplorer)GetValue(ItemProperty);
        set => SetValue(ItemProperty, value);
    }

    public ICommand ItemSelectedCommand
    {
        get => (ICommand)GetValue(ItemSelectedCommandProperty);
        set => SetValue(ItemSelectedCommandProperty, value);
    }

    public ICommand SearchCommand
    {
        get => (ICommand)GetValue(SearchCommandProperty);
        set => SetValue(SearchCommandProperty, value);
    }

    public string SearchPhrase
    {
        get => (string)GetValue(SearchPhraseProperty);
        set => SetValue(SearchPhraseProperty, value);
    }

    public int SelectedItemsCount
    {
        get => (int)GetValue(SelectedItemsCountProperty);
        set => SetValue(SelectedItemsCountProperty, value);
    }

    public bool ShowingRelatedTab
    {
        get => (bool)GetValue(ShowingRelatedTabProperty);
        set => SetValue(ShowingRelatedTabProperty, value);
    }

    public ICommand TabTappedCommand
    {
        get => (ICommand)GetValue(TabTappedCommandProperty);
        set => SetValue(TabTappedCommandProperty, value);
    }

    public ICommand UpgradeCommand
    {
        get => (ICommand)GetValue(UpgradeCommandProperty);
        set => SetValue(UpgradeCommandProperty, value);
    }

    public ICommand CopyToVideoCommand
    {
        get => (ICommand)GetValue(CopyToVideoCommandProperty);
        set => SetValue(CopyToVideoCommandProperty, value);
    }

    public List<string> Tags
    {
        get => (List<string>)GetValue(TagsProperty);
        set => SetValue(TagsProperty, value);
    }

    /// <summary>
    /// Wires each command to its handler and starts the footer with no selection. The handlers
    /// restore these same commands in their finally blocks.
    /// </summary>
    public TagExplorerPageViewModel()
    {
        ContextMenuView = new TagExplorerContextMenuView(this);

        FooterButton1Command = new Command(CopyTags);
        FooterButton1Text = "NO TAGS SELECTED";

        ItemSelectedCommand = new Command<TagScore>(ItemSelected);
        SearchCommand = new Command<string>(Search);
        TabTappedCommand = new Command<string>(TabTapped);
        UpgradeCommand = new Command(Upgrade);
        CopyToVideoCommand = new Command(CopyToVideo);
    }

    private async void CopyToVideo()
    {
        try
        {
            // While the command is null a tap has nothing to run, so the copy cannot start twice.
            // The finally block always puts a new command back.
            CopyToVideoCommand = null;

            // With no context video the method returns at once, and finally still restores the
            // command.
            var video = App.Instance.ContextVideo;

            if (video == null)
            {
                return;
            }

            // Validate the character count before adding tags
            // The toast lists every added tag
            if (video.CanAddTags(Tags, out string validationError) == false)
            {
                MessageHelper.ShowError(validationError);
                return;
            }

            // The explorer page is popped before the tags are applied, so the tags page is showing
            // when its changes and toast run.
            await NavigationHelper.PopAsync();

            var tagsForToast = new List<string>();


            // Keeps the tags whose text differs from every TagValue already on the video. For
            // example, Tags ["a", "b", ""] on a video holding "a" leaves "b" and "", and the loop
            // below drops the empty string.
            IEnumerable<string> tagsNotOnVideo =
                Tags.Where(item => video.TagsList.All(x => x.TagValue.ToString() != item));
            List<VideoTag> videoTagsToAdd = new List<VideoTag>();
            foreach (var t in tagsNotOnVideo)
            {
                if (string.IsNullOrEmpty(t) == false)
                {
                    videoTagsToAdd.Add(new VideoTag() { TagValue = t });
                    tagsForToast.Add(t);
                }
            }

            // The flag is set and the new tags are queued on the tags page's list before
            // ApplyAddedChanges, which runs after the queueing. AddTagAction then gets only the
            // tags that were actually new.
            _videoTagsPageViewModel._fromTagExplorer = true;
            _videoTagsPageViewModel._addedVideoTags.AddRange(videoTagsToAdd);
            await _videoTagsPageViewModel.ApplyAddedChanges();
            _videoTagsPageViewModel.AddTagAction(tagsForToast);
        }
        catch (Exception e)
        {
            Logger.LogError(MethodBase.GetCurrentMethod()?.DeclaringType.FullName, MethodBase.GetCurrentMethod().Name,
                e);
        }
        finally
        {
            CopyToVideoCommand = new Command(CopyToVideo);
        }
    }

    /// <summary>
    /// Sends the selected tags to the video whose Tags tab opened the page. Otherwise it opens the
    /// copy popup.
    /// </summary>
    private async void CopyTags()
    {
        try
        {
            FooterButton1Command = null;

            // Include selected tags from the related tags list as well
            var tagsToCopy = Item.TagScores.Where(i => i.IsSelected).ToList();
            // A tag selected in both lists, or added again below, is collapsed later by Distinct
            // on its tag text.
            tagsToCopy.AddRange(Item.AutoCompleteTags.Where(i => i.IsSelected).ToList());

            // Opened from a video's Tags tab, copy the tags straight to the video
            if (_videoTagsPageViewModel != null)
            {
                tagsToCopy.AddRange(Item.AutoCompleteTags.Where(i => i.IsSelected));
                // Tags is set before CopyToVideo reads it. CopyToVideo is async void and is not
                // awaited, so this method returns, and its finally restores the footer command,
                // once CopyToVideo reaches its first await.
                Tags = tagsToCopy.Select(s => s.Tag).Distinct().ToList();
                CopyToVideo();
                return;
            }

            // Without a video, an empty selection opens no popup. With a video, the branch above
            // runs even when nothing is selected.
            if (tagsToCopy.Count == 0)
            {
                return;
            }

            if (_copyTagsPopup == null)
            {
                _copyTagsPopup = new CopyTagsPopup()
                {
                    ViewModel =
                    {
                        OriginatingPage = CopyTagsPopupViewModel.OriginatingPages.TagExplorer
                    }
                };
            }

            tagsToCopy.AddRange(Item.AutoCompleteTags.Where(i => i.IsSelected));

            // Distinct keeps each tag text once, in the order of first appearance.
            _copyTagsPopup.ViewModel.Tags = tagsToCopy.Select(s => s.Tag).Distinct().ToList();

            await NavigationHelper.PushPopupAsync(_copyTagsPopup);
        }
        catch (Exception e)
        {
            Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name,
                e);
        }
        finally
        {
            FooterButton1Command = new Command(CopyTags);
        }
    }

    private void ItemSelected(TagScore tagScore)
    {
        try
        {
            // The command is cleared so a second tap cannot toggle the same tag while this one
            // runs.
            ItemSelectedCommand = null;

            // The count changes before the flag flips, so it is based on the old state. An
            // unselected tag raises the count, for example from 2 to 3, and then becomes selected.
            if (tagScore.IsSelected)
            {
                SelectedItemsCount--;
            }
            else
            {
                SelectedItemsCount++;
            }

            tagScore.IsSelected = !tagScore.IsSelected;

            // The label depends on the count and on whether a video's Tags tab opened the page. For
            // example, 3 with a video gives "COPY (3) TAGS TO VIDEO".
            if (SelectedItemsCount == 0)
            {
                FooterButton1Text = "NO TAGS SELECTED";
            }
            else if (_videoTagsPageViewModel != null && SelectedItemsCount == 1)
            {
                FooterButton1Text = "Copy (1) TAG TO VIDEO";
            }
            else if (_videoTagsPageViewModel != null)
            {
                FooterButton1Text = "COPY (" + SelectedItemsCount + ") TAGS TO VIDEO";
            }
            else if (SelectedItemsCount == 1)
            {
                FooterButton1Text = "COPY (1) TAG";
            }
            else
            {
                FooterButton1Text = "COPY (" + SelectedItemsCount + ") TAGS";
            }
        }
        catch (Exception e)
        {
            Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name,
                e);
        }
        finally
        {
            ItemSelectedCommand = new Command<TagScore>(ItemSelected);
        }
    }


    public void LoadViewModelAndSearch(string tag)
    {
        // LoadViewModel clears the previous Item, phrase and count before any new search starts.
        LoadViewModel();

        if (!string.IsNullOrWhiteSpace(tag))
        {
            // A blank tag only resets the page and runs no search.
            Search(tag);
        }
    }

    public override void LoadViewModel()
    {
        try
        {
            // Clearing Item drops the old tag lists along with their selection flags. That keeps
            // the counter reset below consistent.
            Item = null;
            SearchPhrase = "";
            SelectedItemsCount = 0;
            HasPerformedSearch = false;

            FooterButton1Text = "NO TAGS SELECTED";
            base.LoadViewModel();
        }
        catch (Exception e)
        {
            Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name,
                e, false);
        }
    }

    public void PageOrientationUpdated(PageOrientations newOrientation)
    {
        try
        {
            if (Item != null && Item.AutoCompleteTags != null && Item.AutoCompleteTags.Any())
            {
                // Each list is replaced with a new collection holding the same TagScore objects in
                // the same order. The property gets a new object to bind to, and the selection
                // flags on the items are kept.
                List<TagScore> newTagScores = Item.AutoCompleteTags.ToList();

                Item.AutoCompleteTags = new(newTagScores);
            }

            if (Item != null && Item.TagScores != null && Item.TagScores.Any())
            {
                List<TagScore> newTagScores = Item.TagScores.ToList();

                Item.TagScores = new(newTagScores);
            }
        }
        catch (Exception e)
        {
            Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name,
                e);
        }
    }

    private async void Search(string searchPhrase)
    {
        try
        {
            SearchCommand = null;

            // Any open popup, such as the copy popup, is closed before a new search replaces the
            // results.
            await NavigationHelper.PopAllPopupsAsync();

            SelectedItemsCount = 0;
            FooterButton1Text = "NO TAGS SELECTED";

            // AutoCompleteTags is treated as empty when null. The related tags are only reached
            // when TagScores is not null.
            if (Item != null && Item.TagScores != null)
            {
                // The scored and the related tags are deselected here, to match the counter reset
                // above.
                foreach (TagScore tagScore in Item.TagScores.Concat(Item.AutoCompleteTags ?? new()).Where(ts => ts.IsSelected))
                {
                    tagScore.IsSelected = false;
                }
            }

            // Allow searching by a phrase passed in, either explicitly searched or from another page.
            if (!string.IsNullOrWhiteSpace(searchPhrase))
            {
                SearchPhrase = searchPhrase;
            }

            // With no phrase passed in and none typed, nothing is searched. IsBackgroundProcessing
            // is still set to false in finally.
            if (string.IsNullOrWhiteSpace(SearchPhrase))
            {
                return;
            }

            App.Instance.IsBackgroundProcessing = true;

            // Tag Explorer exceptions are caught so users can be warned when YouTube blocks searches
            EventTracker.TrackEvent(MobileActionTypes.TagExplorer_Main_Explore, SearchPhrase);
            // The user's license type is passed to the service along with the phrase.
            TagExplorer result =
                await TagExplorerService.ExploreTagAsync(SearchPhrase, App.Instance.ContextUser.MobileLicenseType);

            // Two or more related tags, or at least one scored tag, count as results. For example,
            // one related tag and zero scores shows the no-results text and keeps the old Item.
            if (result.AutoCompleteTags.Count > 1 || result.TagScores.Count > 0)
            {
                HasPerformedSearch = true;

                // HasPerformedSearch is raised 100 ms before Item is assigned.
                await Task.Delay(100);

                Item = result;
            }
            else
            {
                HasPerformedSearch = false;
                Instructions = "No results, please try a new tag.";
            }
        }
        catch (Exception e)
        {
            // YouTube may flag the device and block searches.

            if (e.ToString().ToLower().Contains("sending automated queries") == true)
            {
                MessageHelper.ShowError(
                    "YouTube has detected too many recent requests from your device. Please wait 15 minutes and try again.");
            }
            else
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name,
                    e);
            }
        }
        finally
        {
            // Runs on every exit, including the early return, so the search command and the
            // background flag are always restored.
            SearchCommand = new Command<string>(Search);
            App.Instance.IsBackgroundProcessing = false;
        }
    }

    private void TabTapped(string tab)
    {
        try
        {
            TabTappedCommand = null;

            // Only the exact text "Related" shows the related tab. Any other value, null included,
            // shows the other tab.
            if (tab == "Related")
            {
                ShowingRelatedTab = true;
            }
            else
            {
                ShowingRelatedTab = false;
            }
        }
        catch (Exception e)
        {
            Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name,
                e);
        }
        finally
        {
            TabTappedCommand = new Command<string>(TabTapped);
        }
    }

    private async void Upgrade()
    {
        // The command is cleared before switching to the main thread. The finally inside the
        // lambda is what restores it once navigation ends or fails.
        UpgradeCommand = null;

        // Navigation to the upgrade page runs on the main thread, and its errors are logged there.
        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            try
            {
                await NavigationHelper.NavigateToUpgradePage();
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                UpgradeCommand = new Command(Upgrade);
            }
        });
    }
}
