using System;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// Keeps log entries on the device as MobileError records and uploads them later. Logging never
    /// throws, since it is called from catch blocks and timers.
    /// </summary>
    public class MobileErrorsService : BaseService
    {
        /// <summary>
        /// Entries below ApplicationSettings.LogLevel are dropped.
        /// </summary>
        public static void Log(string className, string methodName, string details, string idForUser, LogLevels logLevel, bool displayedToUser, Guid? serverErrorId)
        {
            try
            {
                if (logLevel < ApplicationSettings.LogLevel)
                    return;

                var mobileError = MobileError.GetMobileError(details, idForUser, logLevel, ApplicationSettings.ContextUserId, ApplicationSettings.ContextChannelYouTubeId, serverErrorId, displayedToUser, className + "." + methodName);
                DataStore.InsertObject(mobileError);
            }
            catch { }
        }

        public static void LogDebug(string className, string methodName, string details, bool displayedToUser = false, string idForUser = "")
        {
            Log(className, methodName, details, idForUser, LogLevels.Debug, displayedToUser, null);
        }

        public static void LogError(string className, string methodName, string details, bool displayedToUser = false, string idForUser = "", Guid? serverErrorId = null)
        {
            Log(className, methodName, details, idForUser, LogLevels.Error, displayedToUser, serverErrorId);
        }

        /// <summary>
        /// Runs in the background: posts the entries not yet uploaded and marks them uploaded once
        /// the server has taken them.
        /// </summary>
        public static void UploadLogs()
        {
            Task.Run(async () =>
            {
                try
                {
                    var pending = (await DataStore.GetObjects<MobileError>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreApplicationId))).Where(e => !e.Uploaded).ToList();
                    if (!pending.Any())
                        return;

                    var result = await PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl("/mobileapi/mobileerrors/save_v2"), pending.Select(e => e.ConvertToProxy()).ToList()).ConfigureAwait(false);
                    if (result == null)
                        return;

                    pending.ForEach(e => e.Uploaded = true);
                    await DataStore.InsertObjects(pending);
                }
                catch { }
            });
        }
    }
}
