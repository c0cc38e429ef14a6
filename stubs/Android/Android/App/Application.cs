// Stands in for Android's Application (the app's process-wide context).
using Android.Content;

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }
}
