// Stands in for Android's Resources: the system dimensions of a plain phone (a 24 dp status bar).
using System;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources
    {
        const int StatusBarHeight = 0x01050000;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public int GetIdentifier(string name, string defType, string defPackage) =>
            name == "status_bar_height" && defType == "dimen" && defPackage == "android" ? StatusBarHeight : 0;

        public int GetDimensionPixelSize(int id) =>
            id == StatusBarHeight ? (int)(24 * DisplayMetrics.Density + 0.5f) : throw new ArgumentException("Resource ID #0x" + id.ToString("x"));
    }
}
