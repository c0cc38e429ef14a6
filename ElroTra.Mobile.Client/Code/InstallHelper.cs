using System;
using System.IO;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// The first call after install creates a marker file, so every later call returns false.
    /// Deleting app data makes it report a first run again.
    /// </summary>
    public static class InstallHelper
    {
        /// <summary>
        /// Check on first run since installed
        /// </summary>
        public static bool IsFirstRunSinceInstalled()
        {
            // Get application data path
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // Create full path and file name
            var fileName = Path.Combine(appDataPath, "InstallCheck.txt");

            // Check if file exists
            if (File.Exists(fileName))
            {
                // Not first run
                return false;
            }

            // Create file to log install check
            File.WriteAllText(fileName, "true");
            return true;
        }
    }
}
