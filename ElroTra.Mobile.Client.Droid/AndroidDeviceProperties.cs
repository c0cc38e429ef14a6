/*
 * Supplies a device identifier through the Xamarin.Forms dependency service, preferring the
 * hardware serial and falling back to the secure Android ID; if either lookup throws, the error is
 * logged and a fixed placeholder is returned.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using ElroTra.Mobile.Client.Code;

[assembly: Xamarin.Forms.Dependency(typeof(ElroTra.Mobile.Client.Droid.AndroidDeviceProperties))]
namespace ElroTra.Mobile.Client.Droid
{
    public class AndroidDeviceProperties : IDeviceProperties
    {
        public string GetDeviceId()
        {
            try
            {
                var ret = Build.Serial;
                // Falls back to the secure Android ID when the hardware serial is blank or one of
                // the placeholder values "unknown" or "0".
                if (string.IsNullOrWhiteSpace(ret) || ret == "unknown" || ret == "0")
                {
                    ret = Settings.Secure.GetString(global::Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
                }
                return ret;
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }

            // Reached only after an exception has been caught and logged, so callers get this
            // fixed string instead of an exception.
            return "?????";
        }
    }
}
