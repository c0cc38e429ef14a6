/*
 * Backs a page that lists a video's tags and lets the user add or remove tags locally, sending
 * those edits to the service only when Saved runs. Pending additions collect in _addedVideoTags
 * and removals in _deletedVideoTags; LoadViewModel creates both lists, so it must run before
 * AddTagFromEditor, RemoveTag or Saved. Saved applies deletions, then additions, and updates the
 * context video's TagsList to match. IsEdited and IsAddingNewKeyword together decide
 * ShowSaveButton and ShowActionButtons. LoadTagRanks fetches a rank for each tag when the stored
 * ranks are missing or more than 24 hours old.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using MobileActionTypes = ElroTra.Proxies.Enums.MobileActionTypes;

namespace ElroTra.Mobile.Client.UI
{
	public class VideoTagsPageViewModel : BasePageViewModel 
	{
		/// <summary>
		/// Starts as the grey icon; OnEditorTextChange switches it between grey and green as the
		/// editor text changes.
		/// </summary>
		public static readonly BindableProperty ImagePathCheckProperty = BindableProperty.Create(nameof(ImagePathCheck),
			typeof(string), typeof(VideoTagsPageViewModel),
			GrayCheck, BindingMode.TwoWay);
		public string ImagePathCheck
		{
			get
			{
				return (string) GetValue(ImagePathCheckProperty);
			}
			set
			{
				SetValue(ImagePathCheckProperty, value);
			}
		}
		public static readonly BindableProperty IsAddingNewKeywordProperty = BindableProperty.Create(nameof(IsAddingNewKeyword),
			typeof(bool), typeof(VideoTagsPageViewModel),
			false, BindingMode.TwoWay);
		public bool IsAddingNewKeyword
		{
			get
			{
				return (bool) GetValue(IsAddingNewKeywordProperty);
			}
			set
			{
				SetValue(IsAddingNewKeywordProperty, value);
				// ShowSaveButton and ShowActionButtons are derived from this flag, so their
				// bindings must be told to re-read.
				OnPropertyChanged(nameof(ShowSaveButton));
				// The ShowActionButtons setter ignores the value and recomputes from this flag and
				// _isEdited, so this assignment only triggers that recompute.
				ShowActionButtons = false;
				OnPropertyChanged(nameof(ShowActionButtons));
			}
		}
		public static readonly BindableProperty KeywordTextProperty = BindableProperty.Create(nameof(KeywordText),
			typeof(string), typeof(VideoTagsPageViewModel), null, BindingMode.TwoWay);
		public string KeywordText
		{
			get
			{
				return (string) GetValue(KeywordTextProperty);
			}
			set
			{
				SetValue(KeywordTextProperty, value);
			}
		}
		private bool _showActionButtons = true;

		/// <summary>
		/// When true, the next ApplyAddedChanges that has tags to add shows how many were copied,
		/// then clears the flag.
		/// </summary>
		public bool _fromTagExplorer = false;
		/// <summary>
		/// The assigned value is ignored. The buttons hide while the editor is open or there are
		/// unsaved edits, and show only when neither is true.
		/// </summary>
		public bool ShowActionButtons
		{
			get
			{
				return _showActionButtons;
			}
			set
			{
				if (IsAddingNewKeyword)
				{
					_showActionButtons = false;
					return;
				}
				if (_isEdited)
				{
					_showActionButtons = false;
					return;
				}
				_showActionButtons = true;
			}
		}
		/// <summary>
		/// Counts the rank results applied during one LoadTagRanks pass; once it equals
		/// TagsList.Count, ShowNoTagsLink is worked out.
		/// </summary>
		private int _tagCount = 0;
		private const string GrayCheck = "resource://ElroTra.Mobile.Client.Resources.Images.Icons.CheckCircleGrey.png";
		private const string GreenCheck = "resource://ElroTra.Mobile.Client.Resources.Images.Icons.CheckCircleGreen.png";
		/// <summary>
		/// Tags added since the last save and not yet sent; replaced with an empty list after a
		/// successful ApplyAddedChanges.
		/// </summary>
		public List<VideoTag> _addedVideoTags;
		/// <summary>
		/// Tags already on the video that the user removed since the last save; only tags that were
		/// not pending additions end up here.
		/// </summary>
		private List<VideoTag> _deletedVideoTags;

		public static readonly BindableProperty AddKeywordCommandProperty = BindableProperty.Create(nameof(AddKeywordCommand),
			typeof(ICommand), typeof(VideoTagsPageViewModel), null, BindingMode.TwoWay);
		public ICommand AddKeywordCommand
		{
			get
			{
				return (ICommand) GetValue(AddKeywordCommandProperty);
			}
			set
			{
				SetValue(AddKeywordCommandProperty, value);
			}
		}
		public static readonly BindableProperty EditTagsCommandProperty = BindableProperty.Create(nameof(EditTagsCommand),
			typeof(ICommand), typeof(VideoTagsPageViewModel), null, BindingMode.TwoWay);
		public ICommand EditTagsCommand
		{
			get
			{
				return (ICommand) GetValue(EditTagsCommandProperty);
			}
			set
			{
				SetValue(EditTagsCommandProperty, value);
			}
		}
		public static readonly BindableProperty ExploreTagCommandProperty = BindableProperty.Create(nameof(ExploreTagCommand),
			typeof(ICommand), typeof(VideoTagsPageViewModel), null, BindingMode.TwoWay);
		public ICommand ExploreTagCommand
		{
			get
			{
				return (ICommand) GetValue(ExploreTagCommandProperty);
			}
			set
			{
				SetValue(ExploreTagCommandProperty, value);
			}
		}
		public static readonly BindableProperty ShowNoTagsLinkProperty = BindableProperty.Create(nameof(ShowNoTagsLink),
			typeof(bool), typeof(VideoTagsPageViewModel), false, BindingMode.TwoWay);
		public bool ShowNoTagsLink
		{
			get
			{
				return (bool) GetValue(ShowNoTagsLinkProperty);
			}
			set
			{
				SetValue(ShowNoTagsLinkProperty, value);
			}
		}
		public static readonly BindableProperty ShowNoTagsMessageCommandProperty = BindableProperty.Create(nameof(ShowNoTagsMessageCommand),
			typeof(ICommand), typeof(VideoTagsPageViewModel), null, BindingMode.TwoWay);
		public ICommand ShowNoTagsMessageCommand
		{
			get
			{
				return (ICommand) GetValue(ShowNoTagsMessageCommandProperty);
			}
			set
			{
				SetValue(ShowNoTagsMessageCommandProperty, value);
			}
		}
		public static readonly BindableProperty CancelEditCommandProperty = BindableProperty.Create(nameof(CancelEditCommand),
			typeof(ICommand), typeof(VideoTagsPageViewModel), null, BindingMode.TwoWay);
		public ICommand CancelEditCommand
		{
			get
			{
				return (ICommand) GetValue(CancelEditCommandProperty);
			}
			set
			{
				SetValue(CancelEditCommandProperty, value);
			}
		}
		public static readonly BindableProperty RemoveTagCommandProperty = BindableProperty.Create(nameof(RemoveTagCommand),
			typeof(ICommand), typeof(VideoTagsPageViewModel), null, BindingMode.TwoWay);
		public ICommand RemoveTagCommand
		{
			get
			{
				return (ICommand) GetValue(RemoveTagCommandProperty);
			}
			set
			{
				SetValue(RemoveTagCommandProperty, value);
			}
		}
		/// <summary>
		/// A plain auto-property with no bindable backing, so assigning it raises no change
		/// notification.
		/// </summary>
		public ICommand OpenExploreTagsCommand { get; set; }

		public static readonly BindableProperty AddExploreTagsProperty = BindableProperty.Create(nameof(AddExploreTagsCommand),
			typeof(ICommand), typeof(VideoTagsPageViewModel), null, BindingMode.TwoWay);
		public ICommand AddExploreTagsCommand
		{
			get
			{
				return (ICommand) GetValue(AddExploreTagsProperty);
			}
			set
			{
				SetValue(AddExploreTagsProperty, value);
			}
		}
		/// <summary>
		/// Going through the IsAddingNewKeyword setter refreshes the Save and action buttons;
		/// KeywordText keeps whatever was typed.
		/// </summary>
		private void CancelEdit()
		{
			IsAddingNewKeyword = false;
		}
		/// <summary>
		/// Hooks the view sets; AddTagAction and ReloadAction are invoked null-conditionally, so
		/// leaving them unset is allowed.
		/// </summary>
		public Action<List<string>> AddTagAction;
		public Action<VideoTag> DeleteTagAction;
		public Action ReloadAction;

		/// <summary>
		/// RemoveTagCommand is not assigned here and stays null unless set from outside.
		/// </summary>
		public VideoTagsPageViewModel()
		{
			EditTagsCommand = new Command(EditTags);
			ExploreTagCommand = new Command<object>(ExploreTag);
			FooterButton1Text = "EXPLORE";
			FooterButton1Command = new Command(Explore);
			FooterButton2Text = "SUGGEST";
			FooterButton2Command = new Command(Suggest);
			ShowNoTagsMessageCommand = new Command(ShowNoTagsMessage);
			AddKeywordCommand = new Command(AddTagFromEditor);
			CancelEditCommand = new Command(CancelEdit);
			OpenExploreTagsCommand = new Command(OpenTagExplorerModal);
		}

		private async void OpenTagExplorerModal()
		{
			await NavigationHelper.NavigateToTagExplorerPage(null, this);
		}

		/// <summary>
		/// Wraps KeywordText in a one-item list so the video's CanAddTags can validate it. On
		/// failure the error is shown and the editor stays open with the text; on success the tag
		/// is queued, the view is told, the editor is cleared and closed, and the page is marked
		/// edited. Nothing reaches the service until Saved.
		/// </summary>
		private async void AddTagFromEditor()
		{
			var videoTags = new List<string> {
				KeywordText
			};
			try
			{
				var video = App.Instance.ContextVideoForBinding;
				// With no context video the call does nothing and the editor stays open.
				if (video == null)
				{
					return;
				}
				if (!video.CanAddTags(videoTags, out var errorMessage))
				{
					MessageHelper.ShowError(errorMessage, "");
					return;
				}
				_addedVideoTags.Add(new VideoTag() {
					TagValue = KeywordText
				});
				AddTagAction?.Invoke(new List<string>() {
					KeywordText
				});
				KeywordText = string.Empty;
				IsAddingNewKeyword = false;
				IsEdited = true;
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
					MethodBase.GetCurrentMethod().Name, ex);
			}
		}

		/// <summary>
		/// Sends every pending tag value in one service call, then appends the same VideoTag
		/// objects to TagsList. If the call throws, the list is kept, so a later save sends it
		/// again. The message shows for longer when more than three tags were copied: 4 tags give
		/// 2500 ms, 3 give 1500 ms.
		/// </summary>
		public async Task ApplyAddedChanges()
		{
			if (_addedVideoTags.Count > 0)
			{
				EventTracker.TrackEvent(MobileActionTypes.TagsEdit_Details_AddVideoTag);
				var contextVideo = App.Instance.ContextVideoForBinding;
				var taglist = _addedVideoTags.ConvertAll(x => x.TagValue);
				await VideoTagsService.AddTagsToVideo(contextVideo, taglist);
				contextVideo.TagsList.AddRange(_addedVideoTags);
				if (_fromTagExplorer)
				{
					MessageHelper.ShowMessage(_addedVideoTags.Count + " Tag(s) Copied To Video.", _addedVideoTags.Count > 3 ? 2500 : 1500);
					_fromTagExplorer = false;
				}
				_addedVideoTags = new List<VideoTag>();
			}
		}

		/// <summary>
		/// The argument is cast to VideoTag, so anything else throws. A tag still pending addition
		/// is just dropped from the pending list (the first match by value), so adding "cats" and
		/// then removing it leaves no trace in either list; any other tag is queued for deletion.
		/// </summary>
		public void RemoveTag(object tag)
		{
			var tagString = ((VideoTag)tag).TagValue;
			if (_addedVideoTags.Exists(x => x.TagValue == tagString))
			{
				_addedVideoTags.RemoveAt(_addedVideoTags.FindIndex(x => x.TagValue == tagString));
			}
			else
			{
				_deletedVideoTags.Add(new VideoTag() {
					TagValue = tagString
				});
			}
			ReloadAction?.Invoke();
			IsEdited = true;
		}

		/// <summary>
		/// Matches by tag value, so every TagsList entry whose value equals any queued deletion is
		/// removed. ToList materialises the lazy Where before TagsList is changed.
		/// </summary>
		private async Task ApplyDeletedChanges()
		{
			if (_deletedVideoTags.Count > 0)
			{
				var contextVideo = App.Instance.ContextVideoForBinding;
				await VideosService.DeleteTagsFromVideo(contextVideo, _deletedVideoTags);
				var removeTags = contextVideo.TagsList.Where(x=> _deletedVideoTags.Exists(y => y.TagValue == x.TagValue));
				contextVideo.TagsList.RemoveRange(removeTags.ToList());
				_deletedVideoTags = new List<VideoTag>();
			}
		}

		private async void EditTags()
		{
			// Nulling the bound command disables the button while navigation runs, so repeated
			// taps cannot open the page twice; finally puts a fresh command back even when
			// navigation throws. Explore, ShowNoTagsMessage and Suggest follow the same pattern.
			EditTagsCommand = null;
			await MainThread.InvokeOnMainThreadAsync(async () => {
			try
			{
				await NavigationHelper.NavigateToTagsListPage();
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
					MethodBase.GetCurrentMethod().Name, ex);
			}
			finally
			{
				EditTagsCommand = new Command(EditTags);
			}
			});
		}

		private async void Explore()
		{
			FooterButton1Command = null;
			await MainThread.InvokeOnMainThreadAsync(async () => {
			try
			{
				await NavigationHelper.NavigateToTagExplorerPage(null, this);
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
					MethodBase.GetCurrentMethod().Name, ex);
			}
			finally
			{
				FooterButton1Command = new Command(Explore);
			}
			});
		}

		private async void ExploreTag(object tag)
		{
			try
			{
				// A non-VideoTag argument yields null from the cast, so reading TagValue throws;
				// the error is logged and finally restores the command. Unlike the other
				// navigations, this one is not wrapped in InvokeOnMainThreadAsync.
				ExploreTagCommand = null;
				await NavigationHelper.NavigateToTagExplorerPage((tag as VideoTag).TagValue, this);
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
					MethodBase.GetCurrentMethod().Name, ex);
			}
			finally
			{
				ExploreTagCommand = new Command<object>(ExploreTag);
			}
		}

		private async void ShowNoTagsMessage()
		{
			ShowNoTagsMessageCommand = null;
			await MainThread.InvokeOnMainThreadAsync(async () => {
			try
			{				
				await NavigationHelper.NavigateToWebViewPage("Help Article", "https://help.example/en/support/solutions/articles/5000872457-mobile-app-video-tag-ranks-not-showing-up");
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
					MethodBase.GetCurrentMethod().Name, ex);
			}
			finally
			{
				ShowNoTagsMessageCommand = new Command(ShowNoTagsMessage);
			}
			});
		}
		private async void Suggest()
		{
			FooterButton2Command = null;
			await MainThread.InvokeOnMainThreadAsync(async () => {
			try
			{				
				await NavigationHelper.NavigateToSuggestedTagsPage();
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
					MethodBase.GetCurrentMethod().Name, ex);
			}
			finally
			{
				FooterButton2Command = new Command(Suggest);
			}
			});
		}

		/// <summary>
		/// Deletions run before additions, so a tag removed and then typed back in before saving is
		/// deleted and re-added, and it ends up present. IsEdited is cleared only on success; if
		/// either step throws, the remaining edits stay pending and the Save button stays visible.
		/// </summary>
		public async void Saved()
		{
			try
			{
				IsBusy = true;
				await ApplyDeletedChanges();
				await ApplyAddedChanges();
				IsEdited = false;
				MessageHelper.ShowMessage("Tag changes were saved.", 1500);
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
					MethodBase.GetCurrentMethod().Name, ex, true);
			}
			finally
			{
				IsBusy = false;
			}
		}

		private bool _isEdited;
		/// <summary>
		/// Any assignment, even of the same value, recomputes ShowActionButtons and re-raises both
		/// button notifications.
		/// </summary>
		public bool IsEdited
		{
			get
			{
				return _isEdited;
			}
			set
			{
				_isEdited = value;
				ShowActionButtons = false;
				OnPropertyChanged(nameof(ShowSaveButton));
				OnPropertyChanged(nameof(ShowActionButtons));
			}
		}


		/// <summary>
		/// True only when there are unsaved edits and the keyword editor is closed.
		/// </summary>
		public bool ShowSaveButton
		{
			get
			{
				return IsEdited && !IsAddingNewKeyword;
			}
		}

		private bool _isBusy;
		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}
			set
			{
				_isBusy = value;
				OnPropertyChanged(nameof(IsBusy));
			}
		}

		/// <summary>
		/// Any non-empty text, including whitespace, turns the icon green; a null text throws on
		/// Length.
		/// </summary>
		public void OnEditorTextChange(string text)
		{
			if (text.Length > 0)
			{
				ImagePathCheck = GreenCheck;
			}
			else if (text.Length == 0)
			{
				ImagePathCheck = GrayCheck;
			}
		}

		/// <summary>
		/// Works on a snapshot of TagsList. If ranks were never refreshed or were refreshed more
		/// than 24 hours ago (25 hours refetches, 23 does not), each tag's rank is fetched in turn
		/// and the video is saved locally. Otherwise, and also when there are no tags, it only sets
		/// ShowNoTagsLink from the stored ranks; an empty list gives true.
		/// </summary>
		private async Task LoadTagRanks()
		{
			try
			{
				var contextVideo = App.Instance.ContextVideo;
				var tags = contextVideo.TagsList.ToList();
				if (tags.Count > 0)
				{
					if (contextVideo == null || contextVideo.DateTagRanksRefreshed == null || (DateTime.UtcNow.Subtract(contextVideo.DateTagRanksRefreshed.Value).TotalHours > 24))
					{
						_tagCount = 0;
						// The timestamp is set before any request, so a pass where every request
						// fails still counts as a refresh for the next 24 hours.
						contextVideo.DateTagRanksRefreshed = DateTime.UtcNow;
						var videoId = contextVideo.YouTubeId;
						IsBusy = true;
						foreach (VideoTag tag in tags)
						{
							try
							{
								await Task.Run(async () => {
									try
									{
										var rankPosition = await VideoTagsService.GetTagRank(videoId, tag.TagValue);
										// Rank and count updates run on the main thread because
										// they change bound properties.
										await MainThread.InvokeOnMainThreadAsync(() => {
											tag.TagRank = rankPosition;
											_tagCount++;
											// This compares against the live TagsList, not the
											// snapshot. A tag whose request failed never
											// increments the count, so ShowNoTagsLink is not
											// recomputed in that pass.
											if (_tagCount == contextVideo.TagsList.Count)
											{
												ShowNoTagsLink = !contextVideo.TagsList.Any((tl) => tl.TagRank > 0);
											}
										});
									}
									catch (Exception ex)
									{
										Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
											MethodBase.GetCurrentMethod().Name, ex, false);
									}
								});
							}
							catch (Exception exc)
							{
								Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
									MethodBase.GetCurrentMethod().Name, exc, false);
							}
						}
						await VideosService.SaveVideoLocal(contextVideo);
						// Returning here skips the fallback ShowNoTagsLink line below; finally
						// still clears IsBusy.
						return;
					}
				}
				ShowNoTagsLink = !contextVideo.TagsList.Any((tl)=> tl.TagRank > 0);
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
					MethodBase.GetCurrentMethod().Name, ex, false);
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Recreating both pending lists drops any unsaved edits whenever the page reloads.
		/// ReloadAction runs in finally, so the view refreshes even when rank loading throws.
		/// </summary>
		public override async void LoadViewModel()
		{
			base.LoadViewModel();
			_deletedVideoTags = new List<VideoTag>();
			_addedVideoTags = new List<VideoTag>();
			IsEdited = false;
			IsBusy = false;
			try
			{
				await LoadTagRanks();
			}
			catch
			{
			}
			finally { 
				ReloadAction?.Invoke(); 
			}
		}
	}
}
