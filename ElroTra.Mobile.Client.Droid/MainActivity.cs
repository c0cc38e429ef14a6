/*
 * Hosts the Xamarin.Forms app as its Android activity. OnCreate wires crash logging, initializes
 * the popup, Essentials, Forms, authentication and FFImageLoading libraries, records the
 * status-bar height and whether Chrome is installed in ApplicationSettings, and then loads App.
 * The global crash handlers are static events added in OnCreate and removed in OnDestroy, and they
 * only log. Permission results are filtered on Android 13 and later before both permission
 * libraries see them, the back button asks NavigationHelper first, and MessagingCenter messages
 * switch between free and portrait-only orientation.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Plugin.Permissions;
using Rg.Plugins.Popup;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Droid.Code;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using Xamarin.Android.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ElroTra.Mobile.Client.Droid
{
    [Activity(Label = "ElroTra", Icon = "@mipmap/icon", Theme = "@style/ElroTraTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Exported = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // These static layout ids are assigned before base.OnCreate, as Forms app-compat
                // activities require.
                FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
                FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;


                // The handlers are attached before any library initializes, so exceptions raised
                // during startup are logged as well.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;

                base.OnCreate(savedInstanceState);

                // Forms flags take effect only when set before Forms.Init.
                global::Xamarin.Forms.Forms.SetFlags("CollectionView_Experimental");
                Popup.Init(this);
                Xamarin.Essentials.Platform.Init(this, savedInstanceState);
                Xamarin.Forms.Forms.Init(this, savedInstanceState);

                AuthenticationConfiguration.Init(this, savedInstanceState);

                CustomTabsConfiguration.CustomTabsClosingMessage = null;

                // The memory cache limit of 209715200 bytes is 200 × 1024 × 1024, that is 200 MiB.
                // Callbacks run on the UI thread, and the fade-in animation is off.
                var imageLoadingConfiguration = new FFImageLoading.Config.Configuration()
                {
                    ExecuteCallbacksOnUIThread = true,
                    HttpHeadersTimeout = 300,
                    HttpReadTimeout = 300,
                    MaxMemoryCacheSize = 209715200,
                    FadeAnimationEnabled = false

                };
            // Image downloads go through an AndroidClientHandler with a five-minute connect
            // timeout that accepts gzip and deflate responses and decompresses them.
            AndroidClientHandler handler = new AndroidClientHandler() { ConnectTimeout = TimeSpan.FromMinutes(5) };
            handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;

                imageLoadingConfiguration.HttpClient = new HttpClient(handler);

                FFImageLoading.ImageService.Instance.Initialize(imageLoadingConfiguration);

                FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);

                InitUnknownCalendarCrashFix();
                ListenForMessages();
                // The status bar height comes from the system dimen resource in pixels and is
                // divided by density to get Forms units; for example, 72 px at density 3.0 gives
                // 24. An id of 0 means the resource was not found, and the padding is then left
                // unchanged.
                int resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (resourceId > 0)
                {
                    ApplicationSettings.SystemPaddingTop = Convert.ToDouble(Resources.GetDimensionPixelSize(resourceId)/ Resources.DisplayMetrics.Density);
                }

                try
                {
                    // GetPackageInfo throws when the package is not installed, so both a null
                    // result and any exception mark Chrome as absent.
                    if (PackageManager.GetPackageInfo("com.android.chrome", PackageInfoFlags.Activities) == null)
                    {
                        ApplicationSettings.DoesNotHaveChromeInstalled = true;
                    }
                }
                catch (Exception)
                {
                    ApplicationSettings.DoesNotHaveChromeInstalled = true;
                }

                LoadApplication(new App());
            }
            catch (Exception ex)
            {
                // Any exception in setup skips every remaining step, LoadApplication included, and
                // is only logged.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        /// <summary>
        /// The crash handlers hooked in OnCreate are static events; they are released here so a
        /// destroyed activity is not kept alive and logs no exception twice.
        /// </summary>
        protected override void OnDestroy()
        {
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
            base.OnDestroy();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                // On Android 13 and later, results for the two legacy storage permissions are
                // forced to Denied before being forwarded. grantResults is indexed by each
                // permission's position in permissions, so both arrays must line up.
                if (Xamarin.Essentials.DeviceInfo.Version.Major >= 13)
                {
                    if ((permissions.Any(p => p.Equals("android.permission.WRITE_EXTERNAL_STORAGE")) || permissions.Any(p => p.Equals("android.permission.READ_EXTERNAL_STORAGE"))))
                    {
                        int writeIndex = Array.IndexOf(permissions, "android.permission.WRITE_EXTERNAL_STORAGE");
                        int readIndex = Array.IndexOf(permissions, "android.permission.READ_EXTERNAL_STORAGE");
                        if (writeIndex != -1 && writeIndex < permissions.Length)
                        {
                            grantResults[writeIndex] = global::Android.Content.PM.Permission.Denied;
                        }
                        if (readIndex != -1 && readIndex < permissions.Length)
                        {
                            grantResults[readIndex] = global::Android.Content.PM.Permission.Denied;
                        }
                    }
                }

                // The same, possibly rewritten, results go to Essentials, to Plugin.Permissions
                // and then to the base activity.
                Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);

                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        /// <summary>
        /// The hardware back button closes the top popup or page; on the root page Android's own back
        /// runs and the app goes to the background.
        /// </summary>
        public override async void OnBackPressed()
        {
            try
            {
                // Because the method is async void, base.OnBackPressed runs after the await only
                // when NavigationHelper reports it handled nothing. Exceptions must be caught
                // here, since no caller can observe them.
                if (!await NavigationHelper.BackPressed())
                {
                    base.OnBackPressed();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// For a Thai or Saudi Arabic default locale, the matching calendar is built at startup.
        /// Any failure is swallowed so that OnCreate carries on.
        /// </summary>
        static void InitUnknownCalendarCrashFix()
        {
            try
            {
                var currentLocale = global::Java.Util.Locale.Default.ToString();
                if (currentLocale == "th_TH")
                {
                    var thaiCalendar = new System.Globalization.ThaiBuddhistCalendar();
                }
                else if (currentLocale == "ar_SA")
                {
                    var arabCalendar = new System.Globalization.UmAlQuraCalendar();
                }

                // The literal is not expected to match the current directory, so these
                // constructors are referenced but do not run.
                if (System.Environment.CurrentDirectory == "_never_POSSIBLE_")
                {
                    new System.Globalization.ChineseLunisolarCalendar();
                    new System.Globalization.HebrewCalendar();
                    new System.Globalization.HijriCalendar();
                    new System.Globalization.JapaneseCalendar();
                    new System.Globalization.JapaneseLunisolarCalendar();
                    new System.Globalization.KoreanCalendar();
                    new System.Globalization.KoreanLunisolarCalendar();
                    new System.Globalization.PersianCalendar();
                    new System.Globalization.TaiwanCalendar();
                    new System.Globalization.TaiwanLunisolarCalendar();
                    new System.Globalization.ThaiBuddhistCalendar();
                    new System.Globalization.UmAlQuraCalendar();
                }
            }
            catch { }
        }

        /// <summary>
        /// Both subscriptions use this activity as the subscriber. LandscapeOrPortrait frees
        /// rotation by setting Unspecified, and PortraitOnly locks the screen to portrait.
        /// </summary>
        void ListenForMessages()
        {

            MessagingCenter.Subscribe<object>(this, MessagingCenterKeys.LandscapeOrPortrait.ToString(), (sender) =>
            {
                this.RequestedOrientation = ScreenOrientation.Unspecified;
            });

            MessagingCenter.Subscribe<object>(this, MessagingCenterKeys.PortraitOnly.ToString(), (sender) =>
            {
                this.RequestedOrientation = ScreenOrientation.Portrait;
            });


        }

        /// <summary>
        /// The empty catch keeps a failure while logging a crash from raising a further exception
        /// inside the handler.
        /// </summary>
        private void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
        {
            try
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e.Exception);
            }
            catch
            {

            }

        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // If ExceptionObject is not an Exception, the cast throws and the empty catch
                // absorbs it, so nothing is logged in that case.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, (Exception)e.ExceptionObject);
            }
            catch
            {

            }
        }
    }
}
