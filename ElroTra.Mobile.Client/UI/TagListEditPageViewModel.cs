/*
 * View model for editing a tag list. Its save routine checks the name on the working copy
 * (TemporaryItem), saves that copy through the tag list service, then copies Id and Name back onto
 * Item, sends an item-saved message and navigates back. Bindable properties carry the button text,
 * title and save command. The command is swapped out during a save and restored afterwards.
 */
namespace ElroTra.Mobile.Client.UI
{
	using ElroTra.Mobile.Client.Code;
	using ElroTra.Mobile.Data.Models;
	using ElroTra.Mobile.Services;
	using System;
	using System.Reflection;
	using System.Windows.Input;
	using ElroTra.Mobile.Data.Helpers;
	using Xamarin.Forms;

	public class TagListEditPageViewModel : BaseEditPageViewModel<TagList>
	{
		public static readonly BindableProperty SaveButtonTextProperty = BindableProperty.Create("SaveButtonText",
					typeof(string), typeof(TagListEditPageViewModel), defaultValue: " Save ",
					defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty SaveCommandProperty = BindableProperty.Create("SaveCommand",
			typeof(ICommand), typeof(TopicEditPageViewModel),
			defaultValue: null,
			defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title",
					typeof(string), typeof(TopicEditPageViewModel), defaultValue: "Tag List",
					defaultBindingMode: BindingMode.OneWay);

		public string SaveButtonText
		{
			get { return (string)GetValue(SaveButtonTextProperty); }
			set { SetValue(SaveButtonTextProperty, value); }
		}

		public ICommand SaveCommand
		{
			get { return (ICommand)GetValue(SaveCommandProperty); }
			set
			{
				SetValue(SaveCommandProperty, value);
			}
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public TagListEditPageViewModel()
		{
			this.SaveCommand = new Command(this.Save);
		}

		private async void Save()
		{
			try
			{
				// Holds the command at null while saving. The finally block always installs a new
				// one, including after the early return for a blank name.
				this.SaveCommand = null;

				App.Instance.IsBackgroundProcessing = true;
				this.SaveButtonText = " Saving... ";

				// A null, empty or whitespace-only name stops the save before the service is
				// called.
				if (string.IsNullOrWhiteSpace(this.TemporaryItem.Name))
				{
					MessageHelper.ShowError("Please enter a Name before saving this tag list.", "");
					return;
				}

				var saved = await TagListsService.SaveAsync(this.TemporaryItem);
				// A false result leaves Item untouched and the page open.
				if (saved)
				{
					this.Item.Id = this.TemporaryItem.Id;
					this.Item.Name = this.TemporaryItem.Name;

					MessagingCenterHelper.SendMessage(MessagingCenterKeys.ItemSaved, this.Item);

					await NavigationHelper.PopAsync();
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged here because an async void method has no caller to rethrow
				// to.
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
			}
			finally
			{
				this.SaveCommand = new Command(Save);
				this.SaveButtonText = " Save ";

				App.Instance.IsBackgroundProcessing = false;
			}
		}
	}
}
