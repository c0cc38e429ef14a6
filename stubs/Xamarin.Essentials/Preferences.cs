// Stands in for Xamarin.Essentials' Preferences (the phone's shared preferences), kept in <device dir>/preferences.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps every shared name's key/value strings in one JSON file, reread and rewritten whole
    /// under one lock; the library uses the platform's own store instead, and its overloads without
    /// a shared name, the DateTime, long and float overloads, and Clear are absent here.
    /// </summary>
    public static class Preferences
    {
        static readonly object _lock = new object();

        public static string Get(string key, string defaultValue, string sharedName) => Get<string>(key, defaultValue, sharedName);

        public static double Get(string key, double defaultValue, string sharedName) => Get<double>(key, defaultValue, sharedName);

        public static bool Get(string key, bool defaultValue, string sharedName) => Get<bool>(key, defaultValue, sharedName);

        public static int Get(string key, int defaultValue, string sharedName) => Get<int>(key, defaultValue, sharedName);

        public static void Set(string key, string value, string sharedName) => Set<string>(key, value, sharedName);

        public static void Set(string key, double value, string sharedName) => Set<double>(key, value, sharedName);

        public static void Set(string key, bool value, string sharedName) => Set<bool>(key, value, sharedName);

        public static void Set(string key, int value, string sharedName) => Set<int>(key, value, sharedName);

        public static bool ContainsKey(string key, string sharedName)
        {
            lock (_lock)
            {
                return Load().TryGetValue(sharedName, out var values) && values.ContainsKey(key);
            }
        }

        public static void Remove(string key, string sharedName)
        {
            lock (_lock)
            {
                var all = Load();
                if (all.TryGetValue(sharedName, out var values) && values.Remove(key))
                {
                    Save(all);
                }
            }
        }

        static T Get<T>(string key, T defaultValue, string sharedName)
        {
            lock (_lock)
            {
                // A null sharedName throws here as a Dictionary key, where the library falls back
                // to the default store.
                return Load().TryGetValue(sharedName, out var values) && values.TryGetValue(key, out var value)
                    ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)
                    : defaultValue;
            }
        }

        /// <summary>
        /// A null string removes the key, as on the phone.
        /// </summary>
        static void Set<T>(string key, T value, string sharedName)
        {
            lock (_lock)
            {
                var all = Load();
                if (!all.TryGetValue(sharedName, out var values))
                {
                    all[sharedName] = values = new Dictionary<string, string>();
                }
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                Save(all);
            }
        }

        /// <summary>
        /// The file is read at every call, so a restart (or another device folder) sees what was saved.
        /// </summary>
        static Dictionary<string, Dictionary<string, string>> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
                : new Dictionary<string, Dictionary<string, string>>();
        }

        static void Save(Dictionary<string, Dictionary<string, string>> all)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(all, Formatting.Indented));
        }

        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR");
                return Path.Combine(string.IsNullOrEmpty(dir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".elrotra-device") : dir, "preferences.json");
            }
        }
    }
}
