namespace ElroTra.Mobile.Client.Droid.Code
{
    /// <summary>
    /// Settings of the browser tab that shows the sign-in page.
    /// </summary>
    public static class CustomTabsConfiguration
    {
        /// <summary>
        /// Shown when the sign-in tab closes; null shows nothing.
        /// </summary>
        public static string CustomTabsClosingMessage { get; set; }
    }
}
