/*
 * Runs a login page through two commands. One starts authentication through AuthenticationHelper,
 * and the other shows install, device and version details. Results come back through
 * AuthenticationHelper's success and failure events, which the constructor subscribes to and
 * Dispose removes. Login sets IsBusy and the handlers clear it. On success, the crash tracker
 * receives the user's email and the app navigates to the channels list. Each command and handler
 * catches its exceptions and logs them with includeInAnalytics rather than rethrowing.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Providers;
using ElroTra.Mobile.Data;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;

namespace ElroTra.Mobile.Client.UI
{
	public class LoginPageViewModel : BasePageViewModel, IDisposable
	{
		#region Properties

		public static readonly BindableProperty IdentificationCommandProperty =
			BindableProperty.Create(propertyName: "IdentificationCommand",
				returnType: typeof(ICommand),
				declaringType: typeof(LoginPageViewModel),
				defaultValue: default(ICommand));

		public ICommand IdentificationCommand
		{
			get => (ICommand)GetValue(IdentificationCommandProperty);
			set => SetValue(IdentificationCommandProperty, value);
		}

		public static readonly BindableProperty LoginCommandProperty =
			BindableProperty.Create(propertyName: "LoginCommand",
				returnType: typeof(ICommand),
				declaringType: typeof(LoginPageViewModel),
				defaultValue: default(ICommand));

		public ICommand LoginCommand
		{
			get => (ICommand)GetValue(LoginCommandProperty);
			set => SetValue(LoginCommandProperty, value);
		}

		#endregion Properties


		#region Constructors

		/// <summary>
		/// The two event subscriptions made here stay in place until Dispose removes them.
		/// </summary>
		public LoginPageViewModel()
		{
			AuthenticationHelper.OnUserAuthenticationFailed += AuthenticationHelper_OnAuthenticationFailed;
			AuthenticationHelper.OnUserAuthenticationSucceeded += AuthenticationHelper_OnAuthenticationSucceeded;

			IdentificationCommand = new Command(execute: ShowIdentification);
			LoginCommand = new Command(execute: Login);

			IsBusy = false;
		}

		#endregion Constructors


		#region Event Handlers

		private void AuthenticationHelper_OnAuthenticationFailed(object sender, AuthenticatorErrorEventArgs e)
		{
			try
			{
				// Because the handler unsubscribes first and resubscribes in finally, a raise of
				// this event while the body runs does not re-enter it. The subscription is also
				// restored even if logging throws.
				AuthenticationHelper.OnUserAuthenticationFailed -= AuthenticationHelper_OnAuthenticationFailed;

				// e.Exception may be null, and a placeholder exception keeps LogError supplied
				// with one; e.Message is passed along as the parameters.
				Logger.LogError(sender: MethodBase.GetCurrentMethod()?.DeclaringType?.FullName,
					method: MethodBase.GetCurrentMethod()?.Name,
					ex: e.Exception ?? new Exception("No auth exception returned."),
					includeInAnalytics: true,
					parameters: e.Message);
			}
			catch (Exception ex)
			{
				Logger.LogError(sender: MethodBase.GetCurrentMethod()?.DeclaringType?.FullName,
					method: MethodBase.GetCurrentMethod()?.Name,
					ex: ex,
					includeInAnalytics: true);
			}
			finally
			{
				// Clears the busy state that Login left set.
				IsBusy = false;

				AuthenticationHelper.OnUserAuthenticationFailed += AuthenticationHelper_OnAuthenticationFailed;
			}
		}

		private void AuthenticationHelper_OnAuthenticationSucceeded(object sender, EventArgs e)
		{
			try
			{
				AuthenticationHelper.OnUserAuthenticationSucceeded -= AuthenticationHelper_OnAuthenticationSucceeded;

				// Only UserEventArgs carries a user; other EventArgs skip setting the
				// crash-tracker user but still navigate.
				if (e is UserEventArgs eventArgs)
				{
					AppCenterCrashTrackerProvider.Instance.SetUser(email: eventArgs?.User?.Email);
				}

				NavigationHelper.NavigateToChannelsListPage();
			}
			catch (Exception ex)
			{
				Logger.LogError(sender: MethodBase.GetCurrentMethod()?.DeclaringType?.FullName,
					method: MethodBase.GetCurrentMethod()?.Name,
					ex: ex,
					includeInAnalytics: true);
			}
			finally
			{
				IsBusy = false;

				AuthenticationHelper.OnUserAuthenticationSucceeded += AuthenticationHelper_OnAuthenticationSucceeded;
			}
		}

		#endregion Event Handlers


		#region Methods		
		void Login()
		{
			try
			{
				// Clearing the command leaves bound controls without one while AuthenticateUser
				// runs, and finally installs a fresh Command on every path.
				LoginCommand = null;
				IsBusy = true;

				AuthenticationHelper.AuthenticateUser();
			}
			catch (Exception ex)
			{
				Logger.LogError(sender: MethodBase.GetCurrentMethod()?.DeclaringType?.FullName,
					method: MethodBase.GetCurrentMethod()?.Name,
					ex: ex,
					includeInAnalytics: true);

				// This is the only place Login clears IsBusy. After a normal return it stays true
				// until one of the authentication handlers clears it.
				IsBusy = false;
			}
			finally
			{
				LoginCommand = new Command(execute: Login);
			}
		}

		void ShowIdentification()
		{
			try
			{
				// Opening the identification message also raises logging to Debug, and
				// nothing here lowers it again.
				ApplicationSettings.LogLevel = ElroTra.Proxies.Enums.LogLevels.Debug;

				// A missing install or device id shows as "???" instead of blank.
				var message = $@"Install Id: {
						ApplicationSettings.InstallId ?? @"???"
					}, Device Id: {
						ApplicationSettings.DeviceId ?? @"???"
					}, Version: {
						VersionTracking.CurrentVersion
					}";
				MessageHelper.ShowMessage(message: message);
			}
			catch (Exception ex)
			{
				Logger.LogError(sender: MethodBase.GetCurrentMethod()?.DeclaringType?.FullName,
					method: MethodBase.GetCurrentMethod()?.Name,
					ex: ex,
					includeInAnalytics: true);
			}
		}

		#endregion Methods


		#region Methods : Public

		/// <summary>
		/// Removes both constructor subscriptions; without this call the handlers keep running for
		/// this instance.
		/// </summary>
		public void Dispose()
		{
			AuthenticationHelper.OnUserAuthenticationFailed -= AuthenticationHelper_OnAuthenticationFailed;
			AuthenticationHelper.OnUserAuthenticationSucceeded -= AuthenticationHelper_OnAuthenticationSucceeded;
		}

		/// <summary>
		/// Resets IsBusy, which stays true if Login returned normally and no authentication event
		/// followed.
		/// </summary>
		public void LoadViewModel()
		{
			IsBusy = false;
		}

		#endregion Methods : Public
	}
}
