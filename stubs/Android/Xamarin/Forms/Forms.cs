// Stands in for Xamarin.Forms' Forms class of the Android platform: Init installs a headless platform (no renderer).
using Android.Content;
using Android.OS;
using Plugin.CurrentActivity;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo(activity.Resources.DisplayMetrics);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            // Unlike Xamarin.Forms' own Init, this stub also sets CrossCurrentActivity's activity
            // and app context.
            CrossCurrentActivity.Current.Activity = activity;
            CrossCurrentActivity.Current.AppContext = global::Android.App.Application.Context;
        }
    }
}
