/*
 * View model for a sortable list of tag lists that loads them through local and remote service
 * calls, orders them by name, and lets the footer button start creating a new one. Adding compares
 * the user's allowed maximum with the count of loaded items before opening the edit page, and
 * sends users at the limit to the upgrade page instead.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;

using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;

namespace ElroTra.Mobile.Client.UI
{
	public class TagListSelectPageViewModel : BaseListPageViewModel<TagList>
	{
		public override bool IsSortable
		{
			get { return true; }
		}

		public TagListSelectPageViewModel():base()
		{
			EmptyPanelNote = "You haven't added any Tag Lists yet.";
			EmptyPanelTip = "TIP: Click the Add button below to add a new Tag List.";

			FooterButton1Command = new Command(AddTagList);
			FooterButton1Text = "ADD";
		}

		private async void AddTagList()
		{

			try
			{
				// Clearing the command while the add flow runs stops a second tap from starting
				// another one; the finally block restores it even when an error was caught and
				// logged.
				FooterButton1Command = null;

				var maxAllowedCannedResponses = TagListsService.GetMaxAllowed(App.Instance.ContextUser);

				await MainThread.InvokeOnMainThreadAsync(async () =>
				{
					try
					{
						// With a maximum of 5 and 5 loaded items, 5 >= 5 blocks creation.
						if (Items.Count >= maxAllowedCannedResponses)
						{
							MessageHelper.ShowUpgradeMessage("Sorry, you are limited to creating a max of " + maxAllowedCannedResponses + " tag lists.");
							await NavigationHelper.NavigateToUpgradePage();
							return;
						}

						await NavigationHelper.NavigateToTagListEditPage(new TagList()
						{
							DateCreated = DateTime.UtcNow,
							DateModified = DateTime.UtcNow,
							IsNew = true,
							ChannelYouTubeId = App.Instance.ContextChannel.YouTubeId
						});

					}

					catch (Exception ex)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
					}

				});
			}
			catch(Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
			}
			finally
			{
				FooterButton1Command = new Command(AddTagList);
			}
		}

		protected override async Task<List<TagList>> GetLocalItems()
		{
			// Without a context channel, no local items are fetched and null is returned rather
			// than an empty list.
			if (App.Instance.ContextChannel == null)
				return null;

			return await TagListsService.GetLocalAsync().ConfigureAwait(false);
		}

		protected override async Task<List<TagList>> GetRemoteItems()
		{
			return await TagListsService.GetRemoteAsync().ConfigureAwait(false);
		}

		protected override List<TagList> SortItems(List<TagList> items)
		{
			return items.OrderBy(i => i.Name).ToList();
		}
	}
}
