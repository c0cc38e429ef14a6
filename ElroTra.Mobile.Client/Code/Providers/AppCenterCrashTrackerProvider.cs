using System;

namespace ElroTra.Mobile.Client.Code.Providers
{
    /// <summary>
    /// Crash tracking. No crash service is reachable here, so it writes to the device log.
    /// </summary>
    public class AppCenterCrashTrackerProvider
    {
        public static AppCenterCrashTrackerProvider Instance { get; } = new AppCenterCrashTrackerProvider();

        public void Start()
        {
            Console.WriteLine("CrashTracker: started");
        }

        public void SetUser(string email)
        {
            Console.WriteLine("CrashTracker: user " + email);
        }
    }
}
