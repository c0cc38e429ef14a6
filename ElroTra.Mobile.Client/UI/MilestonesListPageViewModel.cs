/*
 * A view model for a list of milestones belonging to the app's current context channel. Items come
 * from local storage or from the remote milestones service. ProcessItems moves the first upcoming
 * milestone of each of the three types into its own bindable property, drops other entries, and
 * hides the types switched off in the channel settings. SortItems then puts the most recently
 * achieved first. Each async command handler sets its command to null while it runs and creates a
 * new one in finally, even when the work throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Enums;
using ElroTra.Mobile.Services;
using Xamarin.Forms;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;
using Xamarin.Essentials;

namespace ElroTra.Mobile.Client.UI
{
	public class MilestonesListPageViewModel : BaseListPageViewModel<Milestone>
	{
		/// <summary>
		/// The four bindable properties below default to null and bind one way. Views read the
		/// share command and the three upcoming milestones through them.
		/// </summary>
		public static readonly BindableProperty ShareCommandProperty =
			BindableProperty.Create(nameof(ShareCommand),
									typeof(ICommand),
									typeof(MilestonesListPageViewModel),
									defaultValue: null,
									defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty UpcomingSubscribersMilestoneProperty =
			BindableProperty.Create(nameof(UpcomingSubscribersMilestone),
									typeof(Milestone),
									typeof(MilestonesListPageViewModel),
									defaultValue: null,
									defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty UpcomingUploadsMilestoneProperty =
			BindableProperty.Create(nameof(UpcomingUploadsMilestone),
									typeof(Milestone),
									typeof(MilestonesListPageViewModel),
									defaultValue: null,
									defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty UpcomingViewsMilestoneProperty =
			BindableProperty.Create(nameof(UpcomingViewsMilestone),
									typeof(Milestone),
									typeof(MilestonesListPageViewModel),
									defaultValue: null,
									defaultBindingMode: BindingMode.OneWay);

		#region Bindable Properties
		public ICommand ShareCommand
		{
			get => (ICommand)GetValue(ShareCommandProperty);
			set => SetValue(ShareCommandProperty, value);
		}

		public Milestone UpcomingSubscribersMilestone
		{
			get => (Milestone)GetValue(UpcomingSubscribersMilestoneProperty);
			set => SetValue(UpcomingSubscribersMilestoneProperty, value);
		}

		public Milestone UpcomingUploadsMilestone
		{
			get => (Milestone)GetValue(UpcomingUploadsMilestoneProperty);
			set => SetValue(UpcomingUploadsMilestoneProperty, value);
		}

		public Milestone UpcomingViewsMilestone
		{
			get => (Milestone)GetValue(UpcomingViewsMilestoneProperty);
			set => SetValue(UpcomingViewsMilestoneProperty, value);
		}

		#endregion Bindable Properties

		public override bool IsSortable { get { return true; } }

		/// <summary>
		/// Long press and the share command both go to ShareItem. Selecting an item opens it
		/// through ViewItem.
		/// </summary>
		public MilestonesListPageViewModel()
		{
			ContextMenuView = new MilestoneContextMenuView(this);

			ItemSelectedCommand = new Command<Milestone>(ViewItem);
			ShareCommand = new Command<Milestone>(ShareItem);
			ItemLongPressedCommand = new Command<Milestone>(ShareItem);

			EmptyPanelNote = "No milestones in the last 30 days.";
			EmptyPanelTip = "TIP: Use the filter to make sure all milestones visible.";
			PrimaryLoadingText = "Loading milestones...";

			ShowFilterCommand = new Command(ShowFilter);
			RefreshCommand = new Command(Refresh);
		}

		/// <summary>
		/// With no context channel this returns null and the local service is not called.
		/// </summary>
		protected override async Task<List<Milestone>> GetLocalItems()
		{
			var _channel = App.Instance.ContextChannel;
			return _channel == null ? null : await MilestonesService.GetLocalAsync(_channel).ConfigureAwait(false);
		}

		/// <summary>
		/// The remote result supplies both the list to show and the new-milestone badge count. Only
		/// new milestones whose CertificateUrl is not already in Items are counted. For example, if
		/// three new milestones arrive and one is already listed, the badge gets 2. If NewItems is
		/// null, the badge is updated with 0.
		/// </summary>
		protected override async Task<List<Milestone>> GetRemoteItems()
		{
			var _channel = App.Instance.ContextChannel;
			if (_channel == null)
			{
				return null;
			}

			var _remoteResult = await MilestonesService
				.GetRemoteAsync(_channel)
				.ConfigureAwait(false);

			if (_remoteResult != null)
			{
				var _newMilestones = _remoteResult.NewItems ?? new List<Milestone>();
				// RemoveAll changes the NewItems list inside the remote result itself, not a copy.
				_newMilestones.RemoveAll(n => Items.Any(i => i.CertificateUrl == n.CertificateUrl));
				await UpdateBadge(_newMilestones.Count);
			}

			return _remoteResult?.Items;
		}

		/// <summary>
		/// This changes the given list and returns that same list. Each Upcoming property is set
		/// only when a match is found, so otherwise it keeps its earlier value.
		/// </summary>
		protected override List<Milestone> ProcessItems(List<Milestone> items)
		{
			var _milestone = items.FirstOrDefault(m => m.IsUpcomingMilestone && m.MilestoneType == ChannelMilestoneTypes.Subscribers);
			if (_milestone != null)
			{
				UpcomingSubscribersMilestone = _milestone;
				items.Remove(_milestone);
			}

			_milestone = items.FirstOrDefault(m => m.IsUpcomingMilestone && m.MilestoneType == ChannelMilestoneTypes.Uploads);
			if (_milestone != null)
			{
				UpcomingUploadsMilestone = _milestone;
				items.Remove(_milestone);
			}

			_milestone = items.FirstOrDefault(m => m.IsUpcomingMilestone && m.MilestoneType == ChannelMilestoneTypes.Views);
			if (_milestone != null)
			{
				UpcomingViewsMilestone = _milestone;
				items.Remove(_milestone);
			}

			// This must come after the three extractions above, or the upcoming milestones would
			// be removed before they reach their properties. If there are two upcoming subscriber
			// milestones, the first goes to the property and the second is dropped here.
			items.RemoveAll(i => i.IsUpcomingMilestone);
			items.RemoveAll(i => i.MilestoneValue == -1);

			// With no channel settings, no type filtering is done. These flags never clear the
			// Upcoming properties.
			var _channelSettings = ApplicationSettings.ContextChannelSettings;
			if (_channelSettings != null)
			{
				if (!_channelSettings.Milestones_ShowSubscribers)
				{
					items.RemoveAll(n => n.MilestoneType == ChannelMilestoneTypes.Subscribers);
				}
				if (!_channelSettings.Milestones_ShowUploads)
				{
					items.RemoveAll(n => n.MilestoneType == ChannelMilestoneTypes.Uploads);
				}
				if (!_channelSettings.Milestones_ShowViews)
				{
					items.RemoveAll(n => n.MilestoneType == ChannelMilestoneTypes.Views);
				}
			}

			return items;
		}

		private async void ShareItem(Milestone milestone)
		{
			if (milestone == null) return;

			try
			{
				// The commands are cleared while the share runs and restored in finally, so the
				// handlers are replaced even when sharing throws.
				ItemLongPressedCommand = null;
				ShareCommand = null;
				await NavigationHelper.PopAllPopupsAsync();

				await Share.RequestAsync(new ShareTextRequest
				{
					Uri = milestone.SharingUrl,
					Title = milestone.Title
				});
				Code.EventTracker.TrackEvent(MobileActionTypes.Milestones_Milestone_ShareUrl);
			}
			catch (Exception ex)
			{
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
			}
			finally
			{
				ItemLongPressedCommand = new Command<Milestone>(ShareItem);
				ShareCommand = new Command<Milestone>(ShareItem);
			}
		}

		/// <summary>
		/// The Done button's command passes the popup content, cast to IFilterView, to
		/// FilterDialogClosed. ShowFilterCommand is restored once the push completes, not when the
		/// popup closes.
		/// </summary>
		private async void ShowFilter()
		{
			try
			{
				ShowFilterCommand = null;
				FilterPopup = new Popup
				{
					PopupContent = new MilestonesFilterView()
				};
				FilterPopup.ViewModel.PopupButton1IsVisible = true;
				FilterPopup.ViewModel.PopupButton1Text = "Done   ";
				FilterPopup.ViewModel.PopupButton1TapCommand = new Command(async (cmd) => 
														   { await FilterDialogClosed((IFilterView)FilterPopup.PopupContent); });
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

		/// <summary>
		/// LINQ builds a new list. OrderByDescending is stable, so milestones with the same
		/// DateAchieved keep their incoming order.
		/// </summary>
		protected override List<Milestone> SortItems(List<Milestone> items)
		{
			return items.OrderByDescending(n => n.DateAchieved).ToList();
		}

		/// <summary>
		/// The command is cleared on the calling thread, before the switch to the main thread. It
		/// is restored inside the main-thread callback once navigation has finished or failed.
		/// </summary>
		private async void ViewItem(Milestone item)
		{
			ItemSelectedCommand = null;

			await MainThread.InvokeOnMainThreadAsync(async () =>
			{
				try
				{
					await NavigationHelper.PopAllPopupsAsync();

					await NavigationHelper.NavigateToMilestonePage(item);
				}
				catch (Exception ex)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
				}
				finally
				{
					ItemSelectedCommand = new Command<Milestone>(ViewItem);
				}
			});
		}

		/// <summary>
		/// Wraps RefreshAll so it fits the parameterless Command created in the constructor.
		/// </summary>
		public async void Refresh() => await RefreshAll();
	}
}
