// Stands in for Plugin.Permissions' PermissionsImplementation (answers to the app's permission requests).
using System;

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>
        /// Nothing waits for these results: the app asks for no permission through this plug-in.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }
}
