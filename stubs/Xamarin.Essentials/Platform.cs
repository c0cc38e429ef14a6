// Stands in for Xamarin.Essentials' Android Platform hooks; the Android types come in as object/Array, nothing to set up.
using System;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(object activity, object bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }
}
