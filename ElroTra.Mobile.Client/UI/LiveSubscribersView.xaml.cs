/*
 * A Xamarin.Forms view that exposes two commands for its XAML. One asks the shared data refresher
 * to re-fetch the live subscriber count and logs any exception instead of letting it escape. The
 * other flips the application-wide setting that decides whether the subscriber count comes from
 * the API.
 */
using System;
using System.Windows.Input;
using ElroTra.Mobile.Data.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LiveSubscribersView : BaseView
	{
		/// <summary>
		/// Being bindable, this lets a binding replace the command that the constructor assigns.
		/// </summary>
		public static readonly BindableProperty LiveSubscriberCountRefreshCommandProperty =
			BindableProperty.Create(nameof(LiveSubscriberCountRefreshCommand), typeof(ICommand), typeof(LiveSubscribersView), null);
		public ICommand LiveSubscriberCountRefreshCommand
		{
			get { return (ICommand)GetValue(LiveSubscriberCountRefreshCommandProperty); }
			set { SetValue(LiveSubscriberCountRefreshCommandProperty, value); }
		}

		public ICommand ToggleUseApiForSubscriberCountCommand { get; } = new Command(() => ApplicationSettings.UseApiForSubscriberCount = !ApplicationSettings.UseApiForSubscriberCount);

		public LiveSubscribersView()
		{
			InitializeComponent();

			LiveSubscriberCountRefreshCommand = new Command(LiveSubscriberCountRefresh);
		}

		private void LiveSubscriberCountRefresh()
		{
			try
			{
				Code.DataRefresher.Instance.LiveSubscriberCountRefresh(true);
			}
			catch (Exception ex)
			{
				// Logs under this class and method name, so a failed refresh does not propagate
				// out of the command.
				Code.Logger.LogError(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, false, "");
			}
		}
	}
}
