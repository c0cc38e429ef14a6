/*
 * Backs the channel's video topics list page, using the BaseListPageViewModel<Topic> base class.
 * The overrides load topics from the local store or the remote service, keep those that match the
 * channel's saved filter option, and order them by the saved sort option. Commands add a topic,
 * open one for editing, delete one, and open a filter popup. Each handler sets its command
 * property to null while it runs and puts a new Command back in finally.
 * ApplicationSettings.ContextChannelSettings is the shared state that filtering, sorting and the
 * popup read.
 */
namespace ElroTra.Mobile.Client.UI
{
	using Code;
	using Code.Interfaces;
	using Data;
	using Data.Configuration;
	using Data.Models;
	using Proxies.Enums;
	using Services;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Reflection;
	using System.Threading.Tasks;
	using Xamarin.Essentials;
	using Xamarin.Forms;

	public class TopicsListPageViewModel : BaseListPageViewModel<Topic>
	{
        public override bool IsSortable { get => true; }

        /// <summary>
        /// Connects the footer, selection, delete and filter commands to the handlers below and
        /// sets the texts shown on the empty and loading panels.
        /// </summary>
        public TopicsListPageViewModel() : base()
        {
            ContextMenuView = new TopicContextMenuView(this);
            DeleteItemCommand = new Command<Topic>(DeleteTopic);
            FooterButton1Command = new Command(AddTopic);
            FooterButton1Text = "ADD";
            ItemSelectedCommand = new Command<Topic>(ItemSelected);
            EmptyPanelNote = "You haven't added any video topics yet.";
            EmptyPanelTip = "TIP: Use this list to track potential video ideas on the go.";
            PrimaryLoadingText = "Loading topics...";
            ShowFilterCommand = new Command(ShowFilter);
        }

        private async void AddTopic()
        {
            try
            {
                // The command stays null until the finally block restores it, whether the limit
                // check stops the add, navigation succeeds, or an exception is logged.
                FooterButton1Command = null;
                // The limit is checked against every topic in the local store, not against the
                // possibly filtered Items. For example, with a limit of 5 and 5 stored topics, the
                // user gets the upgrade message and page instead of the edit page.
                var maxAllowedTopics = TopicsService.GetMaxAllowed(App.Instance.ContextUser);
                var existingTopics = await TopicsService.GetLocalAsync();
                var topicCount = existingTopics.Count;
                // The message and the navigation run on the main thread. Failures inside this
                // lambda are logged here, and anything else is caught by the outer handler.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        if (topicCount >= maxAllowedTopics)
                        {
                            MessageHelper.ShowUpgradeMessage($"Sorry, you are limited to creating a max of {maxAllowedTopics} Video Topics.");
                            await NavigationHelper.NavigateToUpgradePage();
                            return;
                        }

                        // The new topic is not stored here. It is marked IsNew, given UTC creation
                        // and modification times, and linked to the context channel before it is
                        // handed to the edit page.
                        await NavigationHelper.NavigateToTopicEditPage(new Topic
                        {
                            DateCreated = DateTime.UtcNow,
                            DateModified = DateTime.UtcNow,
                            IsNew = true,
                            ChannelId = App.Instance.ContextChannel.Id,
                            ChannelYouTubeId = App.Instance.ContextChannel.YouTubeId,
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                FooterButton1Command = new Command(AddTopic);
            }
        }

        private async void DeleteTopic(Topic item)
        {
            try
            {
                DeleteItemCommand = null;
                // Any open popup, such as the context menu that started the delete, is closed
                // before the service call.
                await NavigationHelper.PopAllPopupsAsync();

                // If the service reports failure, the list and the tracked events stay unchanged,
                // and the finally block still restores the command.
                var success = await TopicsService.DeleteAsync(item);

                if (!success)
                {
                    return;
                }

                // The topic is matched by Id, not by reference, so a different Topic instance with
                // the same Id is still removed.
                var removedTopic = Items.FirstOrDefault(i => i.Id == item.Id);

                if (removedTopic != null)
                {
                    // Items is replaced with a new collection of the remaining topics instead of
                    // being edited in place. If no topic matched, Items is left as it is, but the
                    // delete event is still tracked.
                    var remainingTopics = Items.Where(i => i.Id != removedTopic.Id).ToList();

                    Items = new ObservableCollection<Topic>(remainingTopics);
                }
                EventTracker.TrackEvent(MobileActionTypes.VideoTopics_List_Delete);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                DeleteItemCommand = new Command<Topic>(DeleteTopic);
            }
        }

        private async void ItemSelected(Topic item)
        {
            // The command is cleared before the main-thread call. It is restored in the lambda's
            // finally block, after navigation finishes or fails.
            ItemSelectedCommand = null;
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.NavigateToTopicEditPage(item);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    ItemSelectedCommand = new Command<Topic>(ItemSelected);
                }
            });
        }

        /// <summary>
        /// Uses the same rules as ProcessItems. AllTopics accepts every item, CompletedTopics
        /// accepts only items with IsComplete true, and IncompleteTopics only items with IsComplete
        /// false. Any other option rejects the item. For example, with IncompleteTopics, a
        /// completed topic returns false.
        /// </summary>
        protected override bool MeetsFilterCriteria(Topic item)
        {
            if (ApplicationSettings.ContextChannelSettings.TopicsListFilterOption == VideoTopicsFilterOptions.AllTopics)
                return true;

            if (ApplicationSettings.ContextChannelSettings.TopicsListFilterOption == VideoTopicsFilterOptions.CompletedTopics && item.IsComplete)
                return true;

            if (ApplicationSettings.ContextChannelSettings.TopicsListFilterOption == VideoTopicsFilterOptions.IncompleteTopics && !item.IsComplete)
                return true;
            return false;
        }

        private async void ShowFilter()
        {
            try
            {
                ShowFilterCommand = null;

                // The popup opens with the channel's current filter and sort options selected.
                FilterPopup = new Popup
                {
                    PopupContent = new TopicsListFilterView
                    {
                        FilterByOption = ApplicationSettings.ContextChannelSettings.TopicsListFilterOption,
                        SortByOption = ApplicationSettings.ContextChannelSettings.TopicsListSortOption
                    }
                };
                FilterPopup.ViewModel.PopupButton1IsVisible = true;
                FilterPopup.ViewModel.PopupButton1Text = "Done   ";
                // The Done handler reads FilterPopup when it is tapped and passes that popup's
                // content, as an IFilterView, to FilterDialogClosed.
                FilterPopup.ViewModel.PopupButton1TapCommand = new Command(async (cmd) => await FilterDialogClosed((IFilterView)FilterPopup.PopupContent));

                await NavigationHelper.PushPopupAsync(FilterPopup);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                ShowFilterCommand = new Command(ShowFilter);
            }
        }

        protected override async Task<List<Topic>> GetLocalItems()
        {
            // With no context channel, null is returned instead of a list. Because of
            // ConfigureAwait(false), the code after the await may not run on the UI thread.
            if (App.Instance.ContextChannel == null)
                return null;

            return await TopicsService.GetLocalAsync().ConfigureAwait(false);
        }

        protected override async Task<List<Topic>> GetRemoteItems()
        {
            return await TopicsService.GetRemoteAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Removes items from the list it is given and returns that same list. With no channel
        /// settings, with AllTopics, or with any other option, nothing is removed.
        /// </summary>
        protected override List<Topic> ProcessItems(List<Topic> items)
        {
            Setting channelSettings = ApplicationSettings.ContextChannelSettings;

            if (channelSettings != null)
            {
                if (channelSettings.TopicsListFilterOption == VideoTopicsFilterOptions.CompletedTopics)
                    items.RemoveAll(t => !t.IsComplete);
                else if (channelSettings.TopicsListFilterOption == VideoTopicsFilterOptions.IncompleteTopics)
                    items.RemoveAll(t => t.IsComplete);
            }

            return items;
        }

        /// <summary>
        /// ManualOrder sorts by Priority and DateCreated sorts oldest first. Every other option
        /// sorts by Title. With no channel settings, the same list comes back in its original
        /// order.
        /// </summary>
        protected override List<Topic> SortItems(List<Topic> items)
        {
            Setting channelSettings = ApplicationSettings.ContextChannelSettings;

            if (channelSettings != null)
            {
                if (channelSettings.TopicsListSortOption == VideoTopicsSortOptions.ManualOrder)
                    return items.OrderBy(i => i.Priority).ToList();

                if (channelSettings.TopicsListSortOption == VideoTopicsSortOptions.DateCreated)
                    return items.OrderBy(i => i.DateCreated).ToList();

                return items.OrderBy(t => t.Title).ToList();
            }

            return items;
        }
    }
}
