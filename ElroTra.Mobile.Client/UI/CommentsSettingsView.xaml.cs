/*
 * Shows two per-channel comment settings as switches. Each time the view is measured, its two bool
 * bindable properties are loaded from ApplicationSettings.ContextChannelSettings. SaveChanges
 * writes them back, persists them and sets HasChanged. Because the view is its own BindingContext,
 * its XAML binds straight to these properties.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;
using ElroTra.Mobile.Data.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CommentsSettingsView : ContentView, ICommentsPopUpContentView, IFilterView
	{
		public ICommand ToggledCommand
		{
			get { return (ICommand)GetValue(ToggledCommandProperty); }
			set { SetValue(ToggledCommandProperty, value); }
		}

		public static readonly BindableProperty ToggledCommandProperty = BindableProperty.Create(nameof(ToggledCommand), typeof(ICommand), typeof(CommentsSettingsView));

		public bool AutoIncludeChannelInReply
		{
			get { return (bool)GetValue(AutoIncludeChannelInReplyProperty); }
			set { SetValue(AutoIncludeChannelInReplyProperty, value); }
		}

		public static readonly BindableProperty AutoIncludeChannelInReplyProperty = BindableProperty.Create(nameof(AutoIncludeChannelInReply), typeof(bool), typeof(CommentsSettingsView));

		public bool LongPressDisabled
		{
			get { return (bool)GetValue(LongPressDisabledProperty); }
			set { SetValue(LongPressDisabledProperty, value); }
		}

		public static readonly BindableProperty LongPressDisabledProperty = BindableProperty.Create(nameof(LongPressDisabled), typeof(bool), typeof(CommentsSettingsView));

		public bool HasChanged { get; private set; }

		public CommentsSettingsView()
		{
			// This is set before InitializeComponent so the XAML bindings resolve against this
			// view's own properties.
			BindingContext = this;

			try
			{
				InitializeComponent();

				ToggledCommand = new Command(Toggled);
			}

			catch (Exception ex)
			{
				// Construction errors are logged and not rethrown. If InitializeComponent throws,
				// ToggledCommand stays null.
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, false, "");
			}
		}

		void Toggled()
		{

		}

		/// <summary>
		/// Values are copied into the settings object before SaveContextChannelSettings persists
		/// it. HasChanged becomes true on every call, even when no value differs.
		/// </summary>
		public void SaveChanges()
		{
			ApplicationSettings.ContextChannelSettings.Comments_AutoIncludeChannelInReply = AutoIncludeChannelInReply;
			ApplicationSettings.ContextChannelSettings.Comments_LongPressDisabled = LongPressDisabled;
			ApplicationSettings.SaveContextChannelSettings();
			HasChanged = true;
		}

		/// <summary>
		/// Every layout pass reloads the stored values, so the switches reflect the persisted
		/// settings whenever the view is measured.
		/// </summary>
		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			AutoIncludeChannelInReply = ApplicationSettings.ContextChannelSettings.Comments_AutoIncludeChannelInReply;
			LongPressDisabled = ApplicationSettings.ContextChannelSettings.Comments_LongPressDisabled;

			return base.OnMeasure(widthConstraint, heightConstraint);
		}
	}
}
