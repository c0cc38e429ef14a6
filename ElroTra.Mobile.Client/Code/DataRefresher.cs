/*
 * Publishes the change in the current context channel's subscriber count through a bindable
 * property on one shared instance, for the UI to bind to. A refresh reads the count either from
 * the app's remote service, limited to once per 10 minutes, or from a direct live lookup. After
 * repeated live failures it switches to the remote service. It then writes the new count onto the
 * context channel and the signed difference into the property on the main thread.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Services;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    public class DataRefresher : BindableObject
    {
        public static readonly BindableProperty LiveSubscriberCountChangeProperty = BindableProperty.Create("LiveSubscriberCountChange", typeof(string), typeof(DataRefresher), null);

        /// <summary>
        /// The number of failed live lookups allowed before UseApiForSubscriberCount is switched
        /// on.
        /// </summary>
        private const int MAX_CALLS = 3;
        private static int _liveSubscriberCountSyncCount;
        private static int _liveSubscriberCountSyncInterval;

        public static DataRefresher Instance { get; private set; }

        static DataRefresher()
        {
            Instance = new DataRefresher();
        }

        public string LiveSubscriberCountChange
        {
            get { return (string)GetValue(LiveSubscriberCountChangeProperty); }
            set { SetValue(LiveSubscriberCountChangeProperty, value); }
        }

        /// <summary>
        /// This is async void, so callers cannot await it, and its exceptions are only logged. The
        /// manual flag only decides whether hitting the 10-minute limit is reported to the user.
        /// </summary>
        public async void LiveSubscriberCountRefresh(bool manual = false)
        {
            try
            {
                var currentChannel = App.Instance.ContextChannel;
                if (currentChannel == null)
                {
                    MessageHelper.ShowMessage("The channel needs to be selected again to proceed.");
                    return;
                }
                if (string.IsNullOrWhiteSpace(App.Instance.ContextChannel.YouTubeId))
                {
                    MessageHelper.ShowMessage("The YouTubeId is not available.");
                    return;
                }

                _liveSubscriberCountSyncCount++;
                ElroTra.Mobile.Data.Models.Channel updatedChannel = null;
                if (ApplicationSettings.UseApiForSubscriberCount)
                {
                    // With no recorded retrieval, the next allowed time is now. A retrieval at
                    // 12:00 allows the next one at 12:10, so a call at 12:05 returns early.
                    var nextAllowedRetrieval = ApplicationSettings.ApiSubscriberLastRetrieval?.AddMinutes(10) ?? DateTime.UtcNow;
                    if (DateTime.Compare(nextAllowedRetrieval, DateTime.UtcNow) <= 0)
                    {
                        // The time is stamped before the call, so a failed or null result still
                        // uses up the 10-minute window.
                        ApplicationSettings.ApiSubscriberLastRetrieval = DateTime.UtcNow;

                        updatedChannel = await ChannelsService.GetSubscriberCountRemoteAsync(App.Instance.ContextChannel.YouTubeId);
                        if (updatedChannel == null)
                        {
                            MessageHelper.ShowMessage("The ElroTra channel count is not available.");
                            return;
                        }
                    }
                    else
                    {
                        if(manual)
                            MessageHelper.ShowMessage("Subscriber count refreshes are limited to every 10 minutes.");
                        return;
                    }
                }
                else
                {
                    updatedChannel = await ChannelsService.GetLiveSubscriberCountAsync(currentChannel);
                    if (updatedChannel == null)
                    {
                        // This method never resets the count, so the third null result turns on
                        // the remote path for every later refresh.
                        ApplicationSettings.SubscriberErrorCount++;
                        if(ApplicationSettings.SubscriberErrorCount >= MAX_CALLS)
                        {
                            ApplicationSettings.UseApiForSubscriberCount = true;
                        }
                        MessageHelper.ShowMessage("The YouTube channel count is not available.");
                        return;
                    }
                }

                // For example, 1200 to 1210 gives "+10", 1200 to 1195 gives "-5", and no change
                // gives "+0".
                var subscriberDifference = updatedChannel.SubscriberCount - currentChannel.SubscriberCount;
                var subscriberCountChangeString = subscriberDifference < 0 ? subscriberDifference.ToString() :
                                                    "+" + subscriberDifference.ToString();

                try
                {
                    // The lambda runs later on the UI thread, so this catch covers only the
                    // scheduling call.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        currentChannel.SubscriberCount = updatedChannel.SubscriberCount;
                        currentChannel.HasSubscriberCountHidden = updatedChannel.HasSubscriberCountHidden;

                        // Setting an equal value raises no property change, so a repeated
                        // difference alternates between "+10 " and "+10", and each set is a
                        // change.
                        if (LiveSubscriberCountChange == subscriberCountChangeString)
                        {
                            LiveSubscriberCountChange = subscriberCountChangeString + " "; // It needs to change for binding to refresh
                        }
                        else
                        {
                            LiveSubscriberCountChange = subscriberCountChangeString;
                        }
                       
                    });
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, false);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, false);
            }
        }
    }
}
