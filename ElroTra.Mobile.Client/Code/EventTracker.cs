/*
 * Records app actions with the backend in the background, tagged with the current user's license
 * type, so the caller does not wait.
 */
using System;
using System.Threading.Tasks;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Client.Code
{
    public static class EventTracker
    {
        public static void TrackEvent(MobileActionTypes eventType)
        {
            TrackEvent(eventType, "");
        }

        public static void TrackEvent(MobileActionTypes eventType, string data)
        {
            // Each call runs on the thread pool and the caller returns at once. Events may
            // therefore reach the service in any order, and failures are only logged, never shown.
            Task.Run(async () =>
            {
                try
                {
                    // Null or whitespace data is sent as an empty string.
                    data = string.IsNullOrWhiteSpace(data) ? "" : data;
                    // With no signed-in user the event is recorded under the free (Limited) license.
                    var currentUserLicenseType = App.Instance.ContextUser?.MobileLicenseType ?? MobileLicenseTypes.Limited;
                    await MobileActionsService.SaveMobileActionAsync(eventType, data, currentUserLicenseType).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false);
                }
            });

        }
    }
}
