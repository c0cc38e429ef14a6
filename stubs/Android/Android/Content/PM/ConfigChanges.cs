// Stands in for Android's ConfigChanges (configuration changes an activity handles itself).
using System;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }
}
