/*
 * Runs a series of best-practice checks against the app's current video and exposes each outcome
 * as a bindable result, plus success and failure counters. LoadViewModel resets the counters and,
 * for a video that isn't Private, starts each check as a fire-and-forget background task. Each
 * task posts its result back on the main thread and calls UpdateReportSummary, which bumps a
 * counter and decides whether the email report may be sent. SendReport reads those same result
 * properties and counters to build an HTML message for the service to send. Commands are cleared
 * while they run and recreated when they finish.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Essentials;

using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;

using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// View model for the best-practices page; all state lives in bindable properties so the page
    /// updates as each background check completes.
    /// </summary>
    public class BestPracticesPageViewModel : BasePageViewModel
	{
		#region [ Properties ]

		/// <summary>
		/// Starts false and only becomes true in UpdateReportSummary once every result it consults
		/// has left Unknown.
		/// </summary>
		public static readonly BindableProperty CanSendReportProperty = BindableProperty.Create("CanSendReport", typeof(bool), typeof(BestPracticesPageViewModel), false, BindingMode.TwoWay);
		/// <summary>
		/// Every check result starts as Unknown; a check moves its property to the service's
		/// answer, or to Error if the check throws.
		/// </summary>
		public static readonly BindableProperty CheckHasCaptionsResultProperty = BindableProperty.Create("CheckHasCaptionsResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckHasCardsResultProperty = BindableProperty.Create("CheckHasCardsResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckHasEndScreensResultProperty = BindableProperty.Create("CheckHasEndScreensResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckHighResolutionThumbnailResultProperty = BindableProperty.Create("CheckHighResolutionThumbnailResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckInPlaylistResultProperty = BindableProperty.Create("CheckInPlaylistResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckIsLikedOnFacebookResultProperty = BindableProperty.Create("CheckIsLikedOnFacebookResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckIsSharedOnTwitterResultProperty = BindableProperty.Create("CheckIsSharedOnTwitterResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckTagsInDescriptionResultProperty = BindableProperty.Create("CheckTagsInDescriptionResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckTagsInTitleResultProperty = BindableProperty.Create("CheckTagsInTitleResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckTagsLengthResultProperty = BindableProperty.Create("CheckTagsLengthResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		public static readonly BindableProperty CheckTitleLengthResultProperty = BindableProperty.Create("CheckTitleLengthResult", typeof(BestPracticeResultsTypes), typeof(BestPracticesPageViewModel), BestPracticeResultsTypes.Unknown, BindingMode.TwoWay);
		/// <summary>
		/// Counts only Success and Failed results; Unknown and Error outcomes are in neither
		/// counter.
		/// </summary>
		public static readonly BindableProperty FailureResultCountProperty = BindableProperty.Create("FailureResultCount", typeof(int), typeof(BestPracticesPageViewModel), default(int), BindingMode.TwoWay);
		/// <summary>
		/// Set in the constructor and swapped for null while a send is in progress.
		/// </summary>
		public static readonly BindableProperty SendReportCommandProperty = BindableProperty.Create("SendReportCommand", typeof(ICommand), typeof(BasePageViewModel), default(ICommand), BindingMode.TwoWay);
		public static readonly BindableProperty SuccessResultCountProperty = BindableProperty.Create("SuccessResultCount", typeof(int), typeof(BestPracticesPageViewModel), default(int), BindingMode.TwoWay);
		/// <summary>
		/// Same null-then-recreate handling as SendReportCommand, done in UpgradeRequired.
		/// </summary>
		public static readonly BindableProperty UpgradeRequiredCommandProperty = BindableProperty.Create("UpgradeRequiredCommand", typeof(ICommand), typeof(BasePageViewModel), default(ICommand), BindingMode.TwoWay);

		public bool CanSendReport
        {
            get => (bool)GetValue(CanSendReportProperty);
            set => SetValue(CanSendReportProperty, value);
        }

		public BestPracticeResultsTypes CheckHasCaptionsResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckHasCaptionsResultProperty);
            set => SetValue(CheckHasCaptionsResultProperty, value);
        }

		public BestPracticeResultsTypes CheckHasCardsResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckHasCardsResultProperty);
            set => SetValue(CheckHasCardsResultProperty, value);
        }

		public BestPracticeResultsTypes CheckHasEndScreensResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckHasEndScreensResultProperty);
            set => SetValue(CheckHasEndScreensResultProperty, value);
        }

		public BestPracticeResultsTypes CheckHighResolutionThumbnailResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckHighResolutionThumbnailResultProperty);
            set => SetValue(CheckHighResolutionThumbnailResultProperty, value);
        }

		public BestPracticeResultsTypes CheckInPlaylistResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckInPlaylistResultProperty);
            set => SetValue(CheckInPlaylistResultProperty, value);
        }

		public BestPracticeResultsTypes CheckIsLikedOnFacebookResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckIsLikedOnFacebookResultProperty);
            set => SetValue(CheckIsLikedOnFacebookResultProperty, value);
        }

		public BestPracticeResultsTypes CheckIsSharedOnTwitterResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckIsSharedOnTwitterResultProperty);
            set => SetValue(CheckIsSharedOnTwitterResultProperty, value);
        }

		public BestPracticeResultsTypes CheckTagsInDescriptionResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckTagsInDescriptionResultProperty);
            set => SetValue(CheckTagsInDescriptionResultProperty, value);
        }

		public BestPracticeResultsTypes CheckTagsInTitleResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckTagsInTitleResultProperty);
            set => SetValue(CheckTagsInTitleResultProperty, value);
        }

		public BestPracticeResultsTypes CheckTagsLengthResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckTagsLengthResultProperty);
            set => SetValue(CheckTagsLengthResultProperty, value);
        }

		public BestPracticeResultsTypes CheckTitleLengthResult
        {
            get => (BestPracticeResultsTypes)GetValue(CheckTitleLengthResultProperty);
            set => SetValue(CheckTitleLengthResultProperty, value);
        }

		public int FailureResultCount
        {
            get => (int)GetValue(FailureResultCountProperty);
            set => SetValue(FailureResultCountProperty, value);
        }

		public ICommand SendReportCommand
        {
            get => (ICommand)GetValue(SendReportCommandProperty);
            set => SetValue(SendReportCommandProperty, value);
        }
		
		public int SuccessResultCount
        {
            get => (int)GetValue(SuccessResultCountProperty);
            set => SetValue(SuccessResultCountProperty, value);
        }

		public ICommand UpgradeRequiredCommand
        {
            get => (ICommand)GetValue(UpgradeRequiredCommandProperty);
            set => SetValue(UpgradeRequiredCommandProperty, value);
        }

		/// <summary>
		/// The empty panel's swipe-down runs the checks again.
		/// </summary>
		public ICommand RefreshCommand => new Command(LoadViewModel);

		#endregion


		#region [ Constructors ]

		/// <summary>
		/// Wires both commands; the checks themselves don't start until LoadViewModel is called.
		/// </summary>
		public BestPracticesPageViewModel() : base()
		{
			// Shown when LoadViewModel skips the checks for a missing or Private video.
			this.EmptyPanelNote = "Best Practices are only available for Unlisted and Public videos.";
			this.SendReportCommand = new Command(SendReport);
			this.UpgradeRequiredCommand = new Command(UpgradeRequired);
        }

        #endregion


        #region [ Methods ]

		/// <summary>
		/// Builds an HTML summary from the current results and counters, sends it through the
		/// service, and reports the outcome to the user; any exception is logged rather than shown.
		/// </summary>
		async void SendReport()
		{
			try
            {
                // Clearing the bound command while the send runs leaves nothing for a second tap
                // to invoke; the finally block restores it even if sending throws.
                this.SendReportCommand = null;
				BestPracticeEmailReport request = new BestPracticeEmailReport();
				// Assumes a context video is set; if it is null, the exception lands in the catch
				// and is only logged.
				request.Video = App.Instance.ContextVideo.ConvertToProxy();
					

				// The total is success plus failure, so with 7 successes and 2 failures the line
				// reads "7 of 9 Successful (2 Failures)"; results still Unknown or in Error are
				// left out of the total.
				string message = $"<div style='font-size:16px; margin-bottom:10px'>Summary: <b>{SuccessResultCount.ToString()}</b> of <b>{(SuccessResultCount + FailureResultCount).ToString()}</b> Successful ({FailureResultCount.ToString()} Failures)</div>";
				// Each line is added only for a Success or Failed result; GetReportLineTemplate
				// returns an empty string otherwise, so unfinished checks simply don't appear.
				message += this.GetReportLineTemplate(CheckHighResolutionThumbnailResult, "High-Res Thumbnail");
				message += this.GetReportLineTemplate(CheckTagsInTitleResult, "Title Contains Tags");
				message += this.GetReportLineTemplate(CheckTagsInDescriptionResult, "Description Contains Tags");
				message += this.GetReportLineTemplate(CheckTitleLengthResult, "Title Length");
				message += this.GetReportLineTemplate(CheckTagsLengthResult, "Tags Length");
				message += this.GetReportLineTemplate(CheckHasCaptionsResult, "Add Captions");
				message += this.GetReportLineTemplate(CheckHasCardsResult, "Add Cards");
				message += this.GetReportLineTemplate(CheckHasEndScreensResult, "Add End Screens");
				message += this.GetReportLineTemplate(CheckInPlaylistResult, "Add to Playlist(s)");
				message += this.GetReportLineTemplate(CheckIsSharedOnTwitterResult, "Share on Twitter");
				message += this.GetReportLineTemplate(CheckIsLikedOnFacebookResult, "Get a Like on Facebook");

				// Users without unlimited access get a note that some results need an upgraded
				// license.
				if (!App.Instance.ContextUser.HasUnlimitedAccess)
				{
					message += "<div style='margin:5px 0'>Note: In order to see all Best Practice Results, an upgraded license is required. You can purchase a Mobile upgrade directly on your Phone or purchase any standard ElroTra license online: https://www.videohelper.example/pricing</div>";
				}

				// Add message
				request.Message = message;

				// A null reply is treated as a possible failure rather than a definite one, so the
				// user is told to retry only if no email arrives.
				BestPracticeEmailReport result = await BestPracticesService.SendBestPracticeEmailAsync(request);

				if (result != null)
				{
					// The confirmation shows the address the service reports it sent to, taken
					// from the reply rather than from the request.
					MessageHelper.ShowMessage($"Successfully sent email to \"{result.Email}\"", 1500);
				}
				else
				{
					MessageHelper.ShowError("Report may have failed to send. If you do not get the report in your inbox within 5 minutes, please try again.");
				}

				// Tracked whether or not the send succeeded, but skipped if anything above threw.
				EventTracker.TrackEvent(MobileActionTypes.Video_Details_SendBestPracticeReport);
            }
			catch (Exception exc)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc);
            }
            finally
            {
                this.SendReportCommand = new Command(SendReport);
            }
		}

		/// <summary>
		/// Opens the upgrade page on the main thread, clearing the command during navigation so
		/// repeated taps don't stack up navigations.
		/// </summary>
		async void UpgradeRequired()
		{
			this.UpgradeRequiredCommand = null;

			// The try/finally sits inside the main-thread delegate so the command is restored on
			// the UI thread after navigation ends or fails.
			await MainThread.InvokeOnMainThreadAsync(async () =>
			{
				try
				{
					await NavigationHelper.NavigateToUpgradePage();
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc);
				}
				finally
				{
					this.UpgradeRequiredCommand = new Command(UpgradeRequired);
				}
			});
		}

        /// <summary>
        /// Every check method follows the same pattern: run on a background task, ask the service
        /// for a result, then set the property and update the summary on the main thread.
        /// </summary>
        private void CheckHasCaptions()
        {
			// The task isn't awaited, so LoadViewModel returns at once and the checks finish in
			// any order.
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = await BestPracticesService.CheckForCaptionsAsync(App.Instance.ContextVideo);

					// Update UI
					try
					{
						// Property writes and counter increments happen on the main thread, so
						// results finishing at the same time can't race on SuccessResultCount or
						// FailureResultCount.
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckHasCaptionsResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						// A failure while applying the result is only logged; the property keeps
						// whatever value it had.
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					// A service failure marks the check as Error without calling
					// UpdateReportSummary, so neither counter changes and CanSendReport isn't
					// recomputed here.
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckHasCaptionsResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// Cards check; its result always gates the report in UpdateReportSummary, whatever the
		/// user's access.
		/// </summary>
		private void CheckHasCards()
        {
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = await BestPracticesService.CheckForCardsAsync(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckHasCardsResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckHasCardsResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// End-screens check; it gates the report only for users with unlimited access.
		/// </summary>
		private void CheckHasEndScreens()
        {
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = await BestPracticesService.CheckForEndScreensAsync(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckHasEndScreensResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckHasEndScreensResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// Thumbnail check; its result always gates the report.
		/// </summary>
		private void CheckHighResolutionThumbnail()
        {
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = await BestPracticesService.CheckHighResolutionThumbnailAsync(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckHighResolutionThumbnailResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckHighResolutionThumbnailResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// Playlist check; it gates the report only for users with unlimited access.
		/// </summary>
		private void CheckInPlaylist()
        {
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = await BestPracticesService.CheckVideoInPlaylistAsync(App.Instance.ContextVideo);

					// Update UI
					try
					{
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            this.CheckInPlaylistResult = result;
                            this.UpdateReportSummary(result);
                        });
                    }
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckInPlaylistResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// Facebook check; its result always gates the report.
		/// </summary>
		private void CheckIsLikedOnFacebook()
        {
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = await BestPracticesService.CheckFacebookLikesAsync(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckIsLikedOnFacebookResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckIsLikedOnFacebookResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		private void CheckIsSharedOnTwitter()
        {
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = await BestPracticesService.CheckPostedOnTwitterAsync(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckIsSharedOnTwitterResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckIsSharedOnTwitterResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// The tag and title checks call synchronous service methods, but still run inside Task.Run
		/// and post back on the main thread like the others.
		/// </summary>
		private void CheckTagsInDescription()
		{
			// Any exception from the synchronous call is caught the same way and turns the result
			// into Error.
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = BestPracticesService.CheckDescriptionContainsTags(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckTagsInDescriptionResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckTagsInDescriptionResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// Checks whether the title contains the video's tags, following the shared pattern.
		/// </summary>
		private void CheckTagsInTitle()
		{
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = BestPracticesService.CheckTitleContainsTags(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckTagsInTitleResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckTagsInTitleResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// Checks the tags' length; this result isn't consulted when deciding CanSendReport.
		/// </summary>
		private void CheckTagsLength()
		{
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = BestPracticesService.CheckTagsLength(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckTagsLengthResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckTagsLengthResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// Checks the title's length; like the tag checks, it doesn't gate CanSendReport.
		/// </summary>
		private void CheckTitleLength()
		{
			Task.Run(async () =>
			{
				try
				{
					// Get result
					BestPracticeResultsTypes result = BestPracticesService.CheckTitleLength(App.Instance.ContextVideo);

					// Update UI
					try
					{
						await MainThread.InvokeOnMainThreadAsync(() =>
						{
							this.CheckTitleLengthResult = result;
							this.UpdateReportSummary(result);
						});
					}
					catch (Exception exc)
					{
						Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);
					}
				}
				catch (Exception exc)
				{
					Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, false);

					await MainThread.InvokeOnMainThreadAsync(() =>
					{
						this.CheckTitleLengthResult = BestPracticeResultsTypes.Error;
					});
				}
			});
		}

		/// <summary>
		/// Maps one result to one HTML line: Success gets the check icon, Failed gets the cross
		/// icon, and #TITLE# is replaced with the given label.
		/// </summary>
		private string GetReportLineTemplate(BestPracticeResultsTypes result, string title)
        {
			// Setup templates
			string successTemplate = "<div style='margin-bottom:5px;'><img src='https://www.videohelper.example/images/icons/check.png' /> #TITLE#</div>";
			string failureTemplate = "<div style='margin-bottom:5px;'><img src='https://www.videohelper.example/images/icons/x.png' /> #TITLE#</div>";

			// Only these two values produce a line; Unknown, Error and any other value fall
			// through to the empty string.
			if (result == BestPracticeResultsTypes.Success)
			{
				return successTemplate.Replace("#TITLE#", title);
			}
			else if (result == BestPracticeResultsTypes.Failed)
			{
				return failureTemplate.Replace("#TITLE#", title);
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Starts a fresh round of checks; it is also what RefreshCommand runs on swipe-down.
		/// </summary>
		public void LoadViewModel()
        {
			// Counters reset before the checks start, so each result from this round is counted
			// once; the result properties themselves are not reset here.
			this.FailureResultCount = 0;
			this.SuccessResultCount = 0;

			// A missing or Private video runs no checks, leaving counters at zero and the
			// empty-panel note applying.
			if ((App.Instance.ContextVideo != null) && (App.Instance.ContextVideo.Privacy != VideoPrivacyProxyTypes.Private))
			{
				// Run checks
				this.CheckHighResolutionThumbnail();
				// These calls only start background tasks, so their order here doesn't set the
				// order in which results arrive.
				this.CheckTagsInTitle();
				this.CheckTagsInDescription();
				this.CheckTitleLength();
				this.CheckTagsLength();
				this.CheckHasCaptions();
				this.CheckHasCards();
				this.CheckHasEndScreens();
				this.CheckInPlaylist();
				this.CheckIsLikedOnFacebook();
			}
        }

		/// <summary>
		/// Called on the main thread after each completed check: it counts the result, then
		/// recomputes CanSendReport from the current state of the gating results.
		/// </summary>
		private void UpdateReportSummary(BestPracticeResultsTypes result)
        {
			// Update counter
			if (result == BestPracticeResultsTypes.Success)
			{
				// Success and Failed are the only values counted; any other result only triggers
				// the recheck below.
				this.SuccessResultCount++;
			}
			else if (result == BestPracticeResultsTypes.Failed)
			{
				this.FailureResultCount++;
			}

			// With no context user, CanSendReport keeps its previous value, because neither branch
			// below runs.
			User user = App.Instance.ContextUser;
			if (user != null)
			{
				// Captions, end screens and playlist must be finished only for users with
				// unlimited access; for other users those results may stay Unknown and the report
				// can still be enabled.
				if ((this.CheckHasCaptionsResult == BestPracticeResultsTypes.Unknown) && (user.HasUnlimitedAccess))
				{
					this.CanSendReport = false;

					return;
				}
				// Cards, thumbnail and Facebook results must always be known; an Error result
				// counts as known, so a failed check doesn't block the report.
				if (this.CheckHasCardsResult == BestPracticeResultsTypes.Unknown)
				{
					this.CanSendReport = false;

					return;
				}
				if ((this.CheckHasEndScreensResult == BestPracticeResultsTypes.Unknown) && (user.HasUnlimitedAccess))
				{
					this.CanSendReport = false;

					return;
				}
				if (this.CheckHighResolutionThumbnailResult == BestPracticeResultsTypes.Unknown)
				{
					this.CanSendReport = false;

					return;
				}
				if ((this.CheckInPlaylistResult == BestPracticeResultsTypes.Unknown) && (user.HasUnlimitedAccess))
				{
					this.CanSendReport = false;

					return;
				}
				// Once none of the six gating results is Unknown, the method falls through and
				// enables the report; the title and tag results are never consulted.
				if (this.CheckIsLikedOnFacebookResult == BestPracticeResultsTypes.Unknown)
				{
					this.CanSendReport = false;

					return;
				}

				// Make report available
				this.CanSendReport = true;
			}
        }

		#endregion
	}
}
