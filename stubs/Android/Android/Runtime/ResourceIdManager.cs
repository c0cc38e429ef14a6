// Stands in for Xamarin.Android's ResourceIdManager (updates library resource ids at start-up).
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Nothing to update: the app's resource ids are fixed when it is built.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
