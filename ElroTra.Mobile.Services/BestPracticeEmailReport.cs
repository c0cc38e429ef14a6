using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Services
{
    public class BestPracticeEmailReport
    {
        public YouTubeVideoProxy Video { get; set; }

        /// <summary>
        /// The report as HTML.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Set by the server: the address the report was sent to.
        /// </summary>
        public string Email { get; set; }
    }
}
