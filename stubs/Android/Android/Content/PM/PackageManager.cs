// Stands in for Android's PackageManager (the packages installed on the phone).
using System;

namespace Android.Content.PM
{
    public class PackageManager
    {
        /// <summary>
        /// A plain phone: no other app (such as a browser package) is installed, so every look-up fails as Android's does.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => throw new NameNotFoundException(packageName);

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
