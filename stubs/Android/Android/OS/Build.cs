// Stands in for Android's Build (the phone's build properties).
namespace Android.OS
{
    public static class Build
    {
        /// <summary>
        /// Recent Android versions hide the hardware serial from apps and answer "unknown".
        /// </summary>
        public static string Serial => "unknown";
    }
}
