// Stands in for Plugin.CurrentActivity's CrossCurrentActivity (the activity and application context on screen).
namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        /// <summary>
        /// Typed object, as this plug-in stands below the Android stand-in; Forms.Init sets both.
        /// </summary>
        public object Activity { get; set; }

        public object AppContext { get; set; }
    }
}
