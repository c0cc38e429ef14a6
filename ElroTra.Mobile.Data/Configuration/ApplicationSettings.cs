/*
 * Holds app-wide settings as static properties, some kept only in memory for the life of the
 * process and the rest persisted through Xamarin.Essentials Preferences. Each persisted property
 * uses its own name, via nameof, as the preference key, so renaming a property leaves its stored
 * value behind under the old key. Private Get/Set helper pairs turn nullable strings, dates and
 * GUIDs into stored strings and back. A missing or blank entry reads as null, and writing null
 * removes the entry. SaveContextChannelSettings writes the in-memory channel settings to DataStore
 * in the background.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;

namespace ElroTra.Mobile.Data.Configuration
{
    public static class ApplicationSettings
    {
        /// <summary>
        /// Every preference read, write, ContainsKey and Remove in this class passes this name, so
        /// all values live in one shared container.
        /// </summary>
        private const string _preferencesSharedName = "ElroTraMobile";

        /// <summary>
        /// -1 marks the cached padding as not yet loaded; on the first read the getter replaces it
        /// with the stored value, or 0 when nothing is stored.
        /// </summary>
        private static double _systemPaddingBottom = -1;
        private static double _systemPaddingTop = -1;

        /// <summary>
        /// Properties with plain auto accessors, like this one, are not persisted and start at
        /// their default on each launch.
        /// </summary>
        public static bool DoesNotHaveChromeInstalled { get; set; }

        public static Guid? ContextChannelId
        {
            // Stored as the GUID's string form; a missing or blank entry reads back as null, and
            // assigning null removes the entry.
            get => GetNullableGuidPreference(nameof(ContextChannelId));
            set => SetNullableGuidPreference(nameof(ContextChannelId), value);
        }

        public static Setting ContextChannelSettings { get; set; }

        public static Guid? ContextChannelToken { get; set; }

        public static string ContextChannelYouTubeId { get; set; }

        public static Guid? ContextUserId
        {
            get => GetNullableGuidPreference(nameof(ContextUserId));
            set => SetNullableGuidPreference(nameof(ContextUserId), value);
        }

        public static string ContextUserEmail
        {
            // An empty stored string reads back as null, and assigning null or "" removes the key,
            // so "" can never be stored.
            get => GetNullableStringPreference(nameof(ContextUserEmail));
            set => SetNullableStringPreference(nameof(ContextUserEmail), value);
        }

        public static Guid? ContextUserToken { get; set; }

        public static string DeviceId
        {
            get => GetNullableStringPreference(nameof(DeviceId));
            set => SetNullableStringPreference(nameof(DeviceId), value);
        }

        public static bool HasShownMilestonesNewUserMessage
        {
            get => GetBoolPreference(nameof(HasShownMilestonesNewUserMessage));
            set => SetBoolPreference(nameof(HasShownMilestonesNewUserMessage), value);
        }

        public static string InstallId
        {
            get => GetNullableStringPreference(nameof(InstallId));
            set => SetNullableStringPreference(nameof(InstallId), value);
        }

        public static bool IsInDarkMode { get; set; }

        public static DateTime? LastLogsUpload
        {
            get
            {
                try
                {
                    // Any failure to parse the stored text is swallowed here and reported as no
                    // upload time.
                    return GetNullableDateTimePreference(nameof(LastLogsUpload));
                }
                catch
                {
                    return null;
                }
            }
            set => SetNullableDateTimePreference(nameof(LastLogsUpload), value);
        }

        public static DateTime? LiveSubscriberCountLastRefreshed
        {
            get
            {
                try
                {
                    return GetNullableDateTimePreference(nameof(LiveSubscriberCountLastRefreshed));
                }
                catch
                {
                    return null;
                }
            }
            set => SetNullableDateTimePreference(nameof(LiveSubscriberCountLastRefreshed), value);
        }

        public static LogLevels LogLevel
        {
            get
            {
                // Stored as the enum member's name, with Error as the default; Enum.Parse throws
                // if the stored name no longer matches a LogLevels member.
                var logLevelString = Preferences.Get(nameof(LogLevel), LogLevels.Error.ToString(), _preferencesSharedName);
                return (LogLevels)Enum.Parse(typeof(LogLevels), logLevelString);
            }
            set => Preferences.Set(nameof(LogLevel), value.ToString(), _preferencesSharedName);
        }

        public static string RootServicesUrl
        {
            get
            {
                // This is the base address that GetFullUrl puts in front of every relative path.
                return "https://www.elrotra.com";
            }
        }

        public static double SystemPaddingBottom
        {
            get
            {
                // Only the first read after launch goes to Preferences, and later reads return the
                // cached field. For example, with nothing stored, the first get caches and returns
                // 0.
                if (_systemPaddingBottom == -1)
                {
                    _systemPaddingBottom = Preferences.Get(nameof(SystemPaddingBottom), 0d, _preferencesSharedName);
                }

                return _systemPaddingBottom;
            }
            set
            {
                // Writes to Preferences only when the value changes, which keeps the cache and
                // storage equal.
                if (_systemPaddingBottom != value)
                {
                    _systemPaddingBottom = value;
                    Preferences.Set(nameof(SystemPaddingBottom), value, _preferencesSharedName);
                }
            }
        }

        public static double SystemPaddingTop
        {
            get
            {
                if (_systemPaddingTop == -1)
                {
                    _systemPaddingTop = Preferences.Get(nameof(SystemPaddingTop), 0d, _preferencesSharedName);
                }

                return _systemPaddingTop;
            }
            set
            {
                if (_systemPaddingTop != value)
                {
                    _systemPaddingTop = value;
                    Preferences.Set(nameof(SystemPaddingTop), value, _preferencesSharedName);
                }
            }
        }

        public static bool UseApiForSubscriberCount
        {
            get => GetBoolPreference(nameof(UseApiForSubscriberCount));
            set => SetBoolPreference(nameof(UseApiForSubscriberCount), value);
        }
        public static int SubscriberErrorCount
        { 
            // A missing key reads as 0 through GetIntPreference's default.
            get=>GetIntPreference(nameof(SubscriberErrorCount));
            set=>SetIntPreference(nameof(SubscriberErrorCount), value);
        }

        public static DateTime? ApiSubscriberLastRetrieval
        {
            // No catch wraps this read, so stored text that DateTime.Parse rejects throws to the
            // caller.
            get=> GetNullableDateTimePreference(nameof(ApiSubscriberLastRetrieval));
            set=>SetNullableDateTimePreference(nameof (ApiSubscriberLastRetrieval), value);
        }

        public static string GetFullUrl(string pathAndQueryString)
        {
            // Adds a leading slash when one is absent, so "api/x" becomes RootServicesUrl +
            // "/api/x" and "/api/x" is appended as is. A null path throws on StartsWith.
            if (!pathAndQueryString.StartsWith("/"))
            {
                pathAndQueryString = "/" + pathAndQueryString;
            }
            return RootServicesUrl + pathAndQueryString;
        }

        private static bool GetBoolPreference(string key, bool valueIfNull = false)
        {
            return Preferences.Get(key, valueIfNull, _preferencesSharedName);
        }
        private static int GetIntPreference(string key, int valueIfNull=0)
        {
            return Preferences.Get(key, valueIfNull, _preferencesSharedName);
        }
        private static string GetNullableStringPreference(string key)
        {
            // Passing null as the default makes a missing key come back as null, which is treated
            // the same as "" below.
            var result = Preferences.Get(key, null, _preferencesSharedName);
            if (string.IsNullOrEmpty(result))
            {
                return null;
            }

            return result;
        }

        private static DateTime? GetNullableDateTimePreference(string key)
        {
            var serialized = Preferences.Get(key, null, _preferencesSharedName);
            if (string.IsNullOrWhiteSpace(serialized))
            {
                return null;
            }

            // RoundtripKind restores the DateTimeKind written by the "o" format in
            // SetNullableDateTimePreference, so a UTC time reads back as UTC.
            return DateTime.Parse(serialized, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        private static Guid? GetNullableGuidPreference(string key)
        {
            var serialized = Preferences.Get(key, null, _preferencesSharedName);
            if (string.IsNullOrWhiteSpace(serialized))
            {
                return null;
            }

            // Guid.Parse accepts the default "D" format written by SetNullableGuidPreference and
            // throws on text it cannot parse.
            return Guid.Parse(serialized);
        }

        public static void SaveContextChannelSettings()
        {
            // Runs the save on the thread pool and returns without waiting, so the caller cannot
            // see when it finishes or whether it failed.
            Task.Run(async () =>
            {
                try
                {
                    await DataStore.InsertObject(ContextChannelSettings);
                }
                catch (Exception ex)
                {
                    // The failure is stored as a MobileError only when LogLevels.Error is at or
                    // above the configured LogLevel in the enum's ordering; otherwise it is
                    // dropped.
                    if (LogLevels.Error >= LogLevel)
                        await DataStore.InsertObject(MobileError.GetMobileError(ex.ToString(), "", LogLevels.Error, ContextUserId, ContextChannelYouTubeId, null, false, nameof(ApplicationSettings) + "." + nameof(SaveContextChannelSettings)));
                }
            }).ConfigureAwait(false);
        }

        private static void SetBoolPreference(string key, bool value)
        {
            Preferences.Set(key, value, _preferencesSharedName);
        }

        private static void SetIntPreference(string key, int value)
        {
            Preferences.Set(key, value, _preferencesSharedName);
        }

        private static void SetNullableStringPreference(string key, string value)
        {
            // The ContainsKey check skips Remove when there is nothing to remove; a null or empty
            // value never reaches Set.
            if (string.IsNullOrEmpty(value) && Preferences.ContainsKey(key, _preferencesSharedName))
            {
                Preferences.Remove(key, _preferencesSharedName);
            }
            else if (!string.IsNullOrEmpty(value))
            {
                Preferences.Set(key, value, _preferencesSharedName);
            }
        }

        private static void SetNullableDateTimePreference(string key, DateTime? value)
        {
            if (value == null && Preferences.ContainsKey(key, _preferencesSharedName))
            {
                Preferences.Remove(key, _preferencesSharedName);
            }
            else if (value != null)
            {
                // The "o" round-trip format with the invariant culture keeps full precision and
                // the offset or UTC marker, matching the RoundtripKind parse on read.
                Preferences.Set(key, value.Value.ToString("o", CultureInfo.InvariantCulture), _preferencesSharedName);
            }
        }

        private static void SetNullableGuidPreference(string key, Guid? value)
        {
            if (value == null && Preferences.ContainsKey(key, _preferencesSharedName))
            {
                Preferences.Remove(key, _preferencesSharedName);
            }
            else if (value != null)
            {
                Preferences.Set(key, value.ToString(), _preferencesSharedName);
            }
        }
    }
}
