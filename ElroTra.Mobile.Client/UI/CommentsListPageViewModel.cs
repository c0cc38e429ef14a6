/*
 * Runs a list screen of comments for the current channel. Local and remote comments come in
 * through the base-class hooks, then replies are tied to their thread starters, hidden and
 * already-answered threads are filtered out, and the list is sorted thread by thread. Commands let
 * the user reply, use a canned response, hide, delete, view the author's channel, and open the
 * filter or settings popups. Most command handlers set their own command to null while they run
 * and recreate it in finally, so a second tap has nothing to run until the first finishes.
 * ContextComment carries the chosen comment from UseCannedResponse to CannedResponseSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class CommentsListPageViewModel : BaseListPageViewModel<Comment>
    {
        #region Member Properties

        /// <summary>
        /// Holds the canned-response page opened by UseCannedResponse. CannedResponseSelected reads
        /// it later, so it is only meaningful after that page has been opened.
        /// </summary>
        private CannedResponseSelectPage _cannedResponseSelectPage = null;

        #endregion

        #region Binding Properties

        /// <summary>
        /// The comment a canned response is being chosen for. UseCannedResponse sets it and
        /// CannedResponseSelected passes it to the reply page.
        /// </summary>
        public readonly static BindableProperty ContextCommentProperty = BindableProperty.Create("ContextComment", typeof(Comment), typeof(CommentsListPageViewModel));
        public Comment ContextComment
        {
            get
            {
                return (Comment)GetValue(ContextCommentProperty);
            }
            set
            {
                SetValue(ContextCommentProperty, value);
            }
        }

        public readonly static BindableProperty HideCommentCommandProperty = BindableProperty.Create("HideCommentCommand", typeof(ICommand), typeof(CommentsListPageViewModel));
        public ICommand HideCommentCommand
        {
            get
            {
                return (ICommand)GetValue(HideCommentCommandProperty);
            }
            set
            {
                SetValue(HideCommentCommandProperty, value);
            }
        }

        /// <summary>
        /// Reports that this list can be sorted; SortItems below supplies the order.
        /// </summary>
        public override bool IsSortable
        {
            get
            {
                return true;
            }
        }

        public readonly static BindableProperty ViewChannelCommandProperty = BindableProperty.Create("ViewChannelCommand", typeof(ICommand), typeof(CommentsListPageViewModel));
        public ICommand ViewChannelCommand
        {
            get
            {
                return (ICommand)GetValue(ViewChannelCommandProperty);
            }
            set
            {
                SetValue(ViewChannelCommandProperty, value);
            }
        }

        #endregion

        #region Constructors

        public CommentsListPageViewModel()
        {
            // Each command handler below also reassigns its own command after running, so these
            // are only the starting instances.
            ContextMenuView = new CommentContextMenuView(this);

            DeleteItemCommand = new Command<Comment>(DeleteComment);
            HideCommentCommand = new Command<Comment>(HideComment);
            ItemLongPressedCommand = new Command<Comment>(UseCannedResponse);
            ItemSelectedCommand = new Command<Comment>(Reply);

            EmptyPanelNote = "You don't have any comments matching the filter criteria.";
            PrimaryLoadingText = "Loading comments...";

            ShowFilterCommand = new Command(ShowFilter);
            ShowSettingsCommand = new Command(ShowSettings);
            RefreshCommand = new Command(Refresh);
            ViewChannelCommand = new Command<Comment>(ViewChannel);

            // The Done button saves the popup's edits and then applies the filter. Dismissing the
            // popup any other way goes through FilterPopup_Disappearing, which applies the filter
            // without calling SaveChanges.
            FilterPopup = new Popup() { PopupContent = new CommentsFilterView() };
            FilterPopup.ViewModel.PopupButton1IsVisible = true;
            FilterPopup.ViewModel.PopupButton1Text = "Done   ";
            FilterPopup.ViewModel.PopupButton1TapCommand = PopUpDoneTapCommand;
            FilterPopup.Disappearing += FilterPopup_Disappearing;

            // Works like the filter popup: Done saves and then runs SettingsDialogClosed, while
            // other dismissals only run SettingsDialogClosed.
            SettingsPopup = new Popup() { PopupContent = new CommentsSettingsView() };
            SettingsPopup.ViewModel.PopupButton1IsVisible = true;
            SettingsPopup.ViewModel.PopupButton1Text = "Done    ";
            SettingsPopup.ViewModel.PopupButton1TapCommand = SettingsPopUpDoneTapCommand;
            SettingsPopup.Disappearing += SettingsPopup_Disappearing;
        }

        #endregion

        #region Events

        /// <summary>
        /// Detaches the handler so the select page cannot fire it twice. It remembers the page on
        /// top of the stack before pushing the reply page, then removes that page so Back leads
        /// away from the canned-response list. If the stack is empty it pops first and then opens
        /// the reply page.
        /// </summary>
        async void CannedResponseSelected(CannedResponse cannedResponse)
        {
            try
            {
                _cannedResponseSelectPage.ViewModel.ItemSelectedCommand = null;

                var topPage = NavigationHelper.CurrentNavigationPage.Navigation.NavigationStack.LastOrDefault();

                if (topPage != null)
                {
                    await NavigationHelper.NavigateToCommentReplyPage(ContextComment, cannedResponse);
                    NavigationHelper.CurrentNavigationPage.Navigation.RemovePage(topPage);
                }
                else
                {
                    await NavigationHelper.PopAsync();
                    await NavigationHelper.NavigateToCommentReplyPage(ContextComment, cannedResponse);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        /// <summary>
        /// Deletes through the service first. Only if that succeeds is the comment dropped from the
        /// list along with every item whose ParentThreadId equals its YouTubeId. For example,
        /// deleting a thread starter with YouTubeId A also removes its replies with ParentThreadId
        /// A. A failure is logged and leaves Items unchanged.
        /// </summary>
        async void DeleteComment(Comment comment)
        {
            try
            {
                DeleteItemCommand = null;

                await NavigationHelper.PopAllPopupsAsync();

                await CommentsService.DeleteAsync(comment);

                var remainingComments = Items.Where(i => i.Id != comment.Id && i.ParentThreadId != comment.YouTubeId).ToList();

                // Items is replaced with a new collection rather than edited in place.
                Items = new System.Collections.ObjectModel.ObservableCollection<Comment>(remainingComments);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
            finally
            {
                DeleteItemCommand = new Command<Comment>(DeleteComment);
            }
        }

        /// <summary>
        /// Returns null when no channel is selected; otherwise returns the service's stored
        /// comments.
        /// </summary>
        protected override async Task<List<Comment>> GetLocalItems()
        {
            if (App.Instance.ContextChannel == null)
                return null;

            return await CommentsService.GetLocalAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the selected channel's comments and sets the badge to the number of new ones not
        /// already shown. For example, if NewItems holds 5 and 2 of those YouTubeIds are already in
        /// Items, the badge becomes 3. The method returns the full Items list, or null when there
        /// is no channel or no result.
        /// </summary>
        protected override async Task<List<Comment>> GetRemoteItems()
		{
            if (App.Instance.ContextChannel == null)
                return null;

            var result = await CommentsService.GetRemoteAsync(App.Instance.ContextChannel.YouTubeId).ConfigureAwait(false);

            if (result != null)
            {
                var comments = result.NewItems ?? new List<Comment>();
                // RemoveAll changes result.NewItems itself whenever that list is not null.
                comments.RemoveAll(n => Items.Any(i => i.YouTubeId == n.YouTubeId));

                await UpdateBadge(comments.Count);
            }

			return result?.Items;
		}

        /// <summary>
        /// Only users with unlimited access may hide comments; everyone else gets the upgrade
        /// message. After hiding, the comment and its thread's replies leave the list only when
        /// hidden comments are not being shown; otherwise the list is left as is.
        /// </summary>
        protected async void HideComment(Comment comment)
        {
            try
            {
                HideCommentCommand = null;

                await NavigationHelper.PopAllPopupsAsync();

                if (App.Instance.ContextUser.HasUnlimitedAccess)
                {
                    await CommentsService.HideCommentAsync(comment);

                    if (!ApplicationSettings.ContextChannelSettings.Comments_ShowHiddenComments)
                    {
                        var updatedComments = Items.Where(i => i.Id != comment.Id && i.ParentThreadId != comment.YouTubeId).ToList();

                        Items = new System.Collections.ObjectModel.ObservableCollection<Comment>(updatedComments);
                    }
                }
                else
                {
                    MessageHelper.ShowUpgradeMessage("Sorry you must have a paid account to hide comments.");
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
            finally
            {
                HideCommentCommand = new Command<Comment>(HideComment);
            }
        }

        /// <summary>
        /// Runs in four steps. First it drops hidden comments, then it links each reply to its
        /// thread starter and marks the newest item in each thread. Next it removes replies whose
        /// starter is missing. Last, it can drop whole threads the channel answered last.
        /// </summary>
        protected override List<Comment> ProcessItems(List<Comment> items)
        {
            if (!ApplicationSettings.ContextChannelSettings.Comments_ShowHiddenComments)
            {
                items.RemoveAll(i =>
                {
                    // ParentComment here is whatever the incoming item already carries, because
                    // the loop below has not yet assigned it.
                    return i.Hidden || (i.ParentComment != null && i.ParentComment.Hidden);
                });
            }

            var itemsToRemove = new List<Comment>();

            foreach (var comment in items)
            {
                // A thread starter becomes its own ParentComment, so SortItems can group starters
                // and replies by the same key. A starter counts as most recent only when no reply
                // points at it.
                if (!comment.IsReply)
                {
                    comment.ParentComment = comment;
                    comment.IsMostRecentInThread = !items.Any(i => i.ParentThreadId == comment.YouTubeId && i.IsReply);
                }
                else
                {
                    // A reply's starter is the non-reply whose YouTubeId equals its
                    // ParentThreadId. Among replies in one thread, only the one with no later
                    // CommentDate is most recent; with replies at t=1 and t=2, only the t=2 reply
                    // is marked. Replies with no starter in the list are collected for removal.
                    var parentComment = items.FirstOrDefault(i => i.YouTubeId == comment.ParentThreadId && !i.IsReply);

                    if (parentComment != null)
                    {
                        comment.ParentComment = parentComment;
                        comment.IsMostRecentInThread = !items.Any(i => i.ParentThreadId == comment.ParentThreadId && i.CommentDate > comment.CommentDate && i.IsReply);
                    }
                    else
                    {
                        itemsToRemove.Add(comment);
                    }
                }
            }

            // Removal waits until after the foreach, because changing the list during enumeration
            // would throw.
            for (int i = (itemsToRemove.Count - 1); i >= 0; i--)
            {
                items.Remove(itemsToRemove[i]);
            }

            // Takes each thread's most recent item written by the current channel and collects its
            // ParentThreadId. It then removes every item whose YouTubeId or ParentThreadId is in
            // that set, which takes out the starter and its replies together.
            if (ApplicationSettings.ContextChannelSettings.Comments_HideCommentsIRepliedTo)
            {
                var parentCommentIdsToHide = items.Where(i => i.IsMostRecentInThread && i.AuthorChannelYouTubeId == ApplicationSettings.ContextChannelYouTubeId).Select(i => i.ParentThreadId).ToList();
                items.RemoveAll(i => parentCommentIdsToHide.Contains(i.YouTubeId) || parentCommentIdsToHide.Contains(i.ParentThreadId));
            }

            return items;
        }

        /// <summary>
        /// Opens the reply page with no canned response, on the main thread.
        /// </summary>
        async void Reply(Comment comment)
        {
            ItemSelectedCommand = null;

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.NavigateToCommentReplyPage(comment, null);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
                }
                finally
                {
                    ItemSelectedCommand = new Command<Comment>(Reply);
                }
            });
        }

        async void ShowFilter()
        {
            try
            {
                await NavigationHelper.PushPopupAsync(FilterPopup);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        /// <summary>
        /// Each read builds a new Command. Its action saves the filter view's changes before
        /// passing that view to FilterDialogClosed.
        /// </summary>
        ICommand PopUpDoneTapCommand
        {
            get
            {
                return new Command((cmd) =>
                {
                    ((ICommentsPopUpContentView)FilterPopup?.PopupContent).SaveChanges();
                    FilterDialogClosed((IFilterView)FilterPopup.PopupContent);
                });
            }
        }

        /// <summary>
        /// Applies the filter when the popup closes without Done; no SaveChanges call is made on
        /// this path.
        /// </summary>
        void FilterPopup_Disappearing(object sender, EventArgs e)
        {
            if (sender is Popup)
                FilterDialogClosed((IFilterView)FilterPopup.PopupContent);
        }

        async void ShowSettings()
        {
            try
            {
                await NavigationHelper.PushPopupAsync(SettingsPopup);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        /// <summary>
        /// Each read builds a new Command that saves the settings view and then runs
        /// SettingsDialogClosed.
        /// </summary>
        ICommand SettingsPopUpDoneTapCommand
        {
            get
            {
                return new Command((cmd) =>
                {
                    ((ICommentsPopUpContentView)SettingsPopup?.PopupContent).SaveChanges();
                    SettingsDialogClosed();
                });
            }
        }

        /// <summary>
        /// Runs SettingsDialogClosed on any dismissal; no SaveChanges call is made on this path.
        /// </summary>
        void SettingsPopup_Disappearing(object sender, EventArgs e)
        {
            if (sender is Popup)
                SettingsDialogClosed();
        }

        /// <summary>
        /// Depends on ProcessItems having set every ParentComment. Threads are ordered by their
        /// starter's date, newest first. Within a thread the starter comes first (false sorts
        /// before true for IsReply), then replies from oldest to newest. Two threads started at t=5
        /// and t=3 list as: the t=5 starter and its replies, then the t=3 thread.
        /// </summary>
        protected override List<Comment> SortItems(List<Comment> items)
		{
			return items.OrderByDescending(c => c.ParentComment.CommentDate).ThenBy(c => c.IsReply).ThenBy(c => c.CommentDate).ToList();
		}

        /// <summary>
        /// Stores the comment, closes popups and opens the canned-response picker. It then attaches
        /// CannedResponseSelected as the picker's selection command, which later builds the reply
        /// page.
        /// </summary>
        async void UseCannedResponse(Comment comment)
        {
            ItemLongPressedCommand = null;

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    ContextComment = comment;
                    await NavigationHelper.PopAllPopupsAsync();

                    _cannedResponseSelectPage = await NavigationHelper.NavigateToCannedResponseSelectPage();
                    _cannedResponseSelectPage.ViewModel.ItemSelectedCommand = new Command<CannedResponse>(CannedResponseSelected);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
                }
                finally
                {
                    ItemLongPressedCommand = new Command<Comment>(UseCannedResponse);
                }
            });
        }

        /// <summary>
        /// Does nothing when the author URL is blank. A malformed URL makes the Uri constructor
        /// throw, and the exception is logged with false rather than true as the last argument.
        /// Finally always restores the command, even when it was never cleared.
        /// </summary>
        protected async void ViewChannel(Comment comment)
		{
			try
			{
                if (!string.IsNullOrWhiteSpace(comment.AuthorChannelUrl))
                {
                    ViewChannelCommand = null;
                    await Launcher.OpenAsync(new Uri(comment.AuthorChannelUrl));
                }
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, false);
			}
			finally
			{
                ViewChannelCommand = new Command<Comment>(ViewChannel);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Reloads the list through the base class's RefreshAll.
		/// </summary>
		public async void Refresh() => await RefreshAll();

        #endregion
    }
}
