// Stands in for Android's Settings.Secure: the phone's secure settings, kept in the device folder so they last across runs.
using System;
using System.IO;
using System.Security.Cryptography;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// One file a setting in the device folder; the Android id, 16 hex digits, is made at first read as on a new phone.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                var dir = Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".elrotra-device");
                }
                var path = Path.Combine(dir, name);
                if (name == AndroidId && !File.Exists(path))
                {
                    Directory.CreateDirectory(dir);
                    File.WriteAllText(path, Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant());
                }
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
        }
    }
}
