/*
 * Manages the list page for tag lists of the current channel. The overrides supply local and
 * remote items and sort them by name. The commands wired in the constructor add, open or delete a
 * list. Each command handler sets its own command to null while it runs and restores it in
 * finally, so taps made during the await find no command to run. Adding first checks the per-user
 * maximum, then opens the edit page with a new, unsaved list.
 */
namespace ElroTra.Mobile.Client.UI
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Threading.Tasks;
	using ElroTra.Mobile.Client.Code;
	using ElroTra.Mobile.Data.Models;
	using ElroTra.Mobile.Services;
	using ElroTra.Proxies.Enums;
	using Xamarin.Essentials;
	using Xamarin.Forms;

	public class TagListsListPageViewModel : BaseListPageViewModel<TagList>
	{
		public override bool IsSortable => true;

		public TagListsListPageViewModel()
		{
			this.ContextMenuView = new TagListContextMenuView(this);
			this.DeleteItemCommand = new Command<TagList>(this.DeleteTagList);
			this.FooterButton1Command = new Command(this.AddTagList);
			this.FooterButton1Text = "ADD";
			this.ItemSelectedCommand = new Command<TagList>(this.ItemSelected);
			this.EmptyPanelNote = "You haven't added any Tag Lists yet.";
			this.EmptyPanelTip = "TIP: Tag lists on mobile are sync'd with your ElroTra browser extension tag lists.";
			this.PrimaryLoadingText = "Loading tag lists...";
		}

		private async void AddTagList()
		{
			try
			{
				// Restored in finally, so repeated ADD taps do nothing until this call ends, even
				// after an error.
				this.FooterButton1Command = null;

				// limit the number of tag lists one can have
				int maxAllowedCannedResponses = TagListsService.GetMaxAllowed(App.Instance.ContextUser);
				// Runs on the main thread. A user already at the limit, such as 5 lists with a
				// maximum of 5, gets the upgrade message and page instead of a new list.
				await MainThread.InvokeOnMainThreadAsync(async () =>
				{
					try
					{
						if (this.Items.Count >= maxAllowedCannedResponses)
						{
							MessageHelper.ShowUpgradeMessage("Sorry, you are limited to creating a max of " + maxAllowedCannedResponses + " tag lists.");
							await NavigationHelper.NavigateToUpgradePage();
							return;
						}

						// Nothing is saved here; the edit page receives the list marked IsNew and
						// tied to the current channel.
						TagList newTagList = new TagList
						{
							DateCreated = DateTime.UtcNow,
							DateModified = DateTime.UtcNow,
							IsNew = true,
							ChannelYouTubeId = App.Instance.ContextChannel.YouTubeId
						};
						await NavigationHelper.NavigateToTagListEditPage(newTagList);
					}
					catch (Exception e)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
					}
				});
			}
			catch (Exception e)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
			}
			finally
			{
				this.FooterButton1Command = new Command(this.AddTagList);
			}
		}

		private async void DeleteTagList(TagList item)
		{
			try
			{
				// Same guard as in AddTagList, restored in finally.
				this.DeleteItemCommand = null;

				await NavigationHelper.PopAllPopupsAsync();
				bool deleted = await TagListsService.DeleteAsync(item);
				// When the service reports failure, Items stays unchanged and no event is tracked.
				if (!deleted)
				{
					return;
				}

				TagList removedItem = this.Items.FirstOrDefault(i => i.Id == item.Id);
				if (removedItem != null)
				{
					// Items gets a new collection without that id instead of having the item
					// removed in place.
					List<TagList> newItems = this.Items.Where(i => i.Id != removedItem.Id).ToList();
					this.Items = new System.Collections.ObjectModel.ObservableCollection<TagList>(newItems);
				}

				EventTracker.TrackEvent(MobileActionTypes.TagLists_List_Delete);
			}
			catch (Exception e)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
			}
			finally
			{
				this.DeleteItemCommand = new Command<TagList>(this.DeleteTagList);
			}
		}

		private async void ItemSelected(TagList item)
		{
			// Restored only inside the main-thread lambda, after navigation ends.
			this.ItemSelectedCommand = null;
			await MainThread.InvokeOnMainThreadAsync(async () =>
			{
				try
				{
					await NavigationHelper.NavigateToTagListEditPage(item);
				}
				catch (Exception e)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
				}
				finally
				{
					this.ItemSelectedCommand = new Command<TagList>(this.ItemSelected);
				}
			});
		}

		protected override async Task<List<TagList>> GetLocalItems()
		{
			// With no channel selected this returns null, not an empty list.
			if (App.Instance.ContextChannel == null)
			{
				return null;
			}

			return await TagListsService.GetLocalAsync().ConfigureAwait(false);
		}

		protected override async Task<List<TagList>> GetRemoteItems()
		{
			return await TagListsService.GetRemoteAsync().ConfigureAwait(false);
		}

		protected override List<TagList> SortItems(List<TagList> items)
		{
			// Uses the default string comparer, so lists with a null Name sort first.
			return items.OrderBy(t => t.Name).ToList();
		}
	}
}
