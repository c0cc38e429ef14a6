/*
 * Holds the app-wide context for this Xamarin.Forms app as bindable properties on the single App
 * instance: the current channel, user and video, plus UI values such as tab bar height and
 * orientation. Each context object has a ...ForBinding companion that returns the real value when
 * there is one, and otherwise its own stored value. The constructor prepares install and device
 * ids, the services and the local data store, then shows a blank page. OnStart restores the saved
 * user and channel before it navigates to the start page. ChangeContextUser calls
 * ChangeContextChannel, which clears the context video, so switching user resets all three.
 * OnResume and OnSleep start and stop network watching, upload logs on a timer and run a throttled
 * background refresh of the user's license and log level.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using ElroTra.Mobile.Client.Code.Providers;
using Xamarin.Forms.PlatformConfiguration;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Services;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using Akavache;
using ElroTra.Mobile.Resources.Styles;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;
using Logger = ElroTra.Mobile.Client.Code.Logger;

namespace ElroTra.Mobile.Client
{
    public partial class App : Xamarin.Forms.Application
    {

        public int TabbarHeight
        {
            get => (int)GetValue(TabbarHeightProperty);
            set => SetValue(TabbarHeightProperty, value);
        }

        public readonly static BindableProperty TabbarHeightProperty =
            BindableProperty.Create("TabbarHeight", typeof(int), typeof(App), null,
            defaultBindingMode: BindingMode.TwoWay
            );



        /// <summary>
        /// Only ChangeContextChannel assigns this, after it has written the channel's id, token and
        /// settings to ApplicationSettings, so code reacting to the change already sees the
        /// matching settings.
        /// </summary>
        public Channel ContextChannel
        {
            get => (Channel)GetValue(ContextChannelProperty);
            private set => SetValue(ContextChannelProperty, value);
        }

        public readonly static BindableProperty ContextChannelProperty =
            BindableProperty.Create("ContextChannel", typeof(Channel), typeof(App), null,
            defaultBindingMode: BindingMode.TwoWay
            );


        /// <summary>
        /// The getter reads ContextChannelProperty first and falls back to this property's own
        /// value only when that is null. Until ChangeContextChannel runs, that fallback is the
        /// empty default Channel; after it runs with null, the fallback is null too.
        /// </summary>
        public Channel ContextChannelForBinding
        {
            get => (Channel)GetValue(ContextChannelProperty) ?? (Channel)GetValue(ContextChannelForBindingProperty);
            private set => SetValue(ContextChannelForBindingProperty, value);
        }

        public readonly static BindableProperty ContextChannelForBindingProperty =
            BindableProperty.Create("ContextChannelForBinding", typeof(Channel), typeof(App), defaultValue: new Channel(),
            defaultBindingMode: BindingMode.TwoWay
            );



        /// <summary>
        /// The backing property is private, so outside code can bind only through
        /// ContextUserForBinding or read this getter.
        /// </summary>
        public User ContextUser
        {
            get => (User)GetValue(ContextUserProperty);
            private set => SetValue(ContextUserProperty, value);
        }

        private readonly static BindableProperty ContextUserProperty =
            BindableProperty.Create("ContextUser", typeof(User), typeof(App), null,
            defaultBindingMode: BindingMode.TwoWay
            );


        public User ContextUserForBinding
        {
            get => (User)GetValue(ContextUserProperty) ?? (User)GetValue(ContextUserForBindingProperty);
            private set => SetValue(ContextUserForBindingProperty, value);
        }

        public readonly static BindableProperty ContextUserForBindingProperty =
            BindableProperty.Create("ContextUserForBinding", typeof(User), typeof(App), defaultValue: new User() { MobileLicenseType = MobileLicenseTypes.Limited },
            defaultBindingMode: BindingMode.TwoWay
            );


        public Video ContextVideo
        {
            get => (Video)GetValue(ContextVideoProperty);
            private set => SetValue(ContextVideoProperty, value);
        }

        public readonly static BindableProperty ContextVideoProperty =
            BindableProperty.Create("ContextVideo", typeof(Video), typeof(App), null,
            defaultBindingMode: BindingMode.TwoWay
            );


        public Video ContextVideoForBinding
        {
            get => (Video)GetValue(ContextVideoProperty) ?? (Video)GetValue(ContextVideoForBindingProperty);
            private set => SetValue(ContextVideoForBindingProperty, value);
        }

        public readonly static BindableProperty ContextVideoForBindingProperty =
            BindableProperty.Create("ContextVideoForBinding", typeof(Video), typeof(App), defaultValue: new Video(),
            defaultBindingMode: BindingMode.TwoWay
            );

        /// <summary>
        /// Assigned in the constructor, so it is null until the App has been constructed.
        /// </summary>
        public static App Instance { get; private set; }

        public bool IsBackgroundProcessing
        {
            get => (bool)GetValue(IsBackgroundProcessingProperty);
            set => SetValue(IsBackgroundProcessingProperty, value);
        }

        public readonly static BindableProperty IsBackgroundProcessingProperty =
            BindableProperty.Create("IsBackgroundProcessing", typeof(bool), typeof(App), null,
            defaultBindingMode: BindingMode.TwoWay
            );

        /// <summary>
        /// A plain property with no change notification: OnSleep sets it to true, and OnStart and
        /// OnResume set it back to false.
        /// </summary>
        public bool IsInBackground { get; set; }

        public PageOrientations PageOrientation
        {
            get => (PageOrientations)GetValue(PageOrientationProperty);
            set => SetValue(PageOrientationProperty, value);
        }

        public readonly static BindableProperty PageOrientationProperty =
            BindableProperty.Create("PageOrientation", typeof(PageOrientations), typeof(App), null,
            defaultBindingMode: BindingMode.TwoWay
            );

        public App()
        {
            try
            {
                InitializeComponent();
                Instance = this;

                // This inner try keeps a failure to read the device id from stopping BaseService,
                // version tracking and data store setup below.
                try
                {
                    if (String.IsNullOrWhiteSpace(ApplicationSettings.InstallId))
                    {
                        // Generated only when nothing is stored, so the id stays the same from
                        // launch to launch, except that the first-run block below replaces it.
                        ApplicationSettings.InstallId = Utilities.Generate5CharacterId();
                    }
                    if (String.IsNullOrWhiteSpace(ApplicationSettings.DeviceId))
                    {
                        ApplicationSettings.DeviceId = DependencyService.Get<IDeviceProperties>().GetDeviceId();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name + "Loc:1", ex);
                }

                BaseService.Init();
                // Records this launch in Xamarin.Essentials version tracking; it runs before the
                // first-run check that follows.
                VersionTracking.Track();

                var isFirstRunSinceInstalled = InstallHelper.IsFirstRunSinceInstalled();
                // On the first run after install, any saved channel, user id and email are
                // dropped, and the install id set above is replaced by a new one.
                if (isFirstRunSinceInstalled)
                {
                    ApplicationSettings.ContextChannelId = null;
                    ApplicationSettings.ContextUserId = null;
                    ApplicationSettings.ContextUserEmail = null;
                    ApplicationSettings.InstallId = Utilities.Generate5CharacterId();
                }
                DataStore.Init(isFirstRunSinceInstalled);

                // A placeholder page; OnStart replaces it by navigating to the start page once the
                // context has been restored.
                Instance.MainPage = new BlankPage();
            }
            catch (Exception ex)
            {
                // The outer catch logs and does not rethrow, so a failure here still leaves a
                // constructed App, possibly without a MainPage.
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        public async Task ChangeContextChannel(Channel channel)
        {
            // Channels are compared by Id, so passing a different Channel object with the same Id
            // does nothing, and the older object stays in place.
            if ((ContextChannel == null && channel == null) || (ContextChannel != null && channel != null && ContextChannel.Id == channel.Id))
            {
                return;
            }

            if (channel == null)
            {
                ApplicationSettings.ContextChannelSettings = null;
                ApplicationSettings.ContextChannelId = null;
                ApplicationSettings.ContextChannelToken = null;
                ApplicationSettings.ContextChannelYouTubeId = null;
            }
            else
            {
                ApplicationSettings.ContextChannelId = channel.Id;
                ApplicationSettings.ContextChannelToken = channel.Token;
                ApplicationSettings.ContextChannelYouTubeId = channel.YouTubeId;

                // If no local settings exist, new settings are created for this channel's Id
                // before they are stored in ApplicationSettings.
                var settings = await SettingsService.GetLocalAsync();
                if (settings == null)
                {
                    settings = await SettingsService.CreateSettingsForChannel(channel.Id);
                }

                ApplicationSettings.ContextChannelSettings = settings;
            }

            // The video is cleared before the channel properties change, so bindings never pair
            // the new channel with the previous channel's video.
            ChangeContextVideo(null);
            ContextChannel = channel;
            ContextChannelForBinding = channel;
        }


        public async Task ChangeContextUser(User user = null)
        {
            // A null user always wipes stored credentials and turns logging Off, even when no user
            // was set.
            if (user == null)
            {
                ApplicationSettings.ContextUserId = null;
                ApplicationSettings.ContextUserEmail = null;
                ApplicationSettings.ContextUserToken = null;
                ApplicationSettings.LogLevel = LogLevels.Off;

            }
            // Same-Id check: a user object with the same Id returns here, so the stored token,
            // email and log level keep their earlier values.
            if ((ContextUser == null && user == null) || (ContextUser != null && user != null && ContextUser.Id == user.Id))
            {
                return;
            }

            if (user != null)
            {
                ApplicationSettings.ContextUserId = user.Id;
                ApplicationSettings.ContextUserToken = user.Token;
                ApplicationSettings.ContextUserEmail = user.Email;
                ApplicationSettings.LogLevel = user.LogLevel;
            }

            // Any real user change resets the channel to null, which also clears the context
            // video.
            await ChangeContextChannel(null);
            ContextUser = user;
            ContextUserForBinding = user;
        }
        public void ChangeContextVideo(Video video)
        {
            // Like the channel check, a video is replaced only when its Id differs, or when
            // exactly one of the two is null.
            if ((ContextVideo == null && video == null) || (ContextVideo != null && video != null && ContextVideo.Id == video.Id))
            {
                return;
            }

            ContextVideo = video;
            ContextVideoForBinding = video;
        }


        /// <summary>
        /// Runs only when a user id is saved. The user and channel lookups start together on the
        /// thread pool, and the method then blocks on their results. If the user is not found
        /// locally, ChangeContextUser(null) wipes the saved credentials, so the next launch skips
        /// this restore. The channel is applied only when a user was loaded and a channel id is
        /// saved.
        /// </summary>
        private async Task LoadSettings()
        {
            if (ApplicationSettings.ContextUserId.HasValue && ApplicationSettings.ContextUserId.Value != Guid.Empty)
            {
                var userTask = Task.Run(() => UsersService.GetLocalAsync(ApplicationSettings.ContextUserId.Value));
                var channelTask = Task.Run(() => ChannelsService.GetLocalAsync(ApplicationSettings.ContextChannelId.Value));
                // ContextUser is still null at startup, so a loaded user passes the Id check and
                // writes its id, token, email and log level back to ApplicationSettings.
                await ChangeContextUser(userTask.GetAwaiter().GetResult());
                if (ContextUser != null)
                {
                    if (ApplicationSettings.ContextChannelId.HasValue)
                    {
                        await ChangeContextChannel(channelTask.GetAwaiter().GetResult());
                    }
                }
            }
        }

        /// <summary>
        /// Time of the last license and log-level check; null means no check has run since launch.
        /// </summary>
        private DateTime? _lastUserUpdate;
        private void UpdateUserLicenseAndLogLevel()
        {
            var loggedInUser = ContextUser;
            if (loggedInUser == null)
            {
                return;
            }

            // Throttle: a check starts at most once every five minutes. The timestamp is set
            // before the background task runs, so a resume three minutes later starts nothing,
            // even if the earlier check failed.
            if (!_lastUserUpdate.HasValue || DateTime.UtcNow.Subtract(_lastUserUpdate.Value).TotalMinutes > 5)
            {
                _lastUserUpdate = DateTime.UtcNow;
                Task.Run(async () =>
                {
                    try
                    {
                        //delayed start, so not launching the extra call at the same as new channel process kicks off.
                        await Task.Delay(1000 * 90);
                        // Read again after the delay, because the user may have logged out or
                        // switched during those 90 seconds.
                        loggedInUser = ContextUser;
                        if (loggedInUser != null && loggedInUser.Id != Guid.Empty && loggedInUser.Token != Guid.Empty)
                        {
                            var updateUser = await UsersService.GetRemoteAsync(loggedInUser.Id, loggedInUser.Token).ConfigureAwait(false);
                            // The local copy is written only when the license type or log level
                            // differs from the server copy; other changed fields are ignored.
                            if (updateUser != null && (updateUser.MobileLicenseType != loggedInUser.MobileLicenseType || updateUser.LogLevel != loggedInUser.LogLevel))
                            {
                                // Runs on the main thread because it changes the bound User object
                                // and application settings. The User is changed in place, so
                                // ContextUser itself raises no property change.
                                MainThread.BeginInvokeOnMainThread(async () =>
                                {
                                    try
                                    {
                                        loggedInUser.MobileLicenseType = updateUser.MobileLicenseType;
                                        loggedInUser.LogLevel = updateUser.LogLevel;
                                        ApplicationSettings.LogLevel = updateUser.LogLevel;

                                        await UsersService.SaveLocalAsync(loggedInUser);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                                    }
                                });
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }
                });
            }
        }

        protected override async void OnResume()
        {
            try
            {

                MobileError.AddRecentPage("[APP_RESUME]");

                IsInBackground = false;
                base.OnResume();
                await Task.Delay(10);


                // Dark mode is checked again on each resume, so a theme change made while the app
                // was in the background is picked up.
                ApplicationSettings.IsInDarkMode = await DependencyService.Get<IDarkModeDetector>().IsInDarkMode();
                NetworkHelper.Instance.StartWatchingNetwork();
                UpdateUserLicenseAndLogLevel();
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        protected override async void OnSleep()
        {
            try
            {
                MobileError.AddRecentPage("[APP_SLEEP]");

                IsInBackground = true;
                base.OnSleep();
                await Task.Delay(10);

                NetworkHelper.Instance.StopWatchingNetwork();
                // Logs are uploaded on sleep at most every two hours. OnStart uses the same
                // timestamp with a twelve-hour limit: after an upload three hours ago, sleep
                // uploads again but start does not.
                if (!ApplicationSettings.LastLogsUpload.HasValue || DateTime.UtcNow.Subtract(ApplicationSettings.LastLogsUpload.Value).TotalHours > 2)
                {
                    MobileErrorsService.UploadLogs();
                    ApplicationSettings.LastLogsUpload = DateTime.UtcNow;
                }

                // Any open popups are closed before the app goes to the background.
                await NavigationHelper.PopAllPopupsAsync();

                // Shutdown flushes Akavache's pending cache writes; blocking on it keeps OnSleep
                // from finishing before they are written.
                BlobCache.Shutdown().Wait();
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        protected override async void OnStart()
        {

            try
            {
                try
                {
                    // LoadSettings runs on the thread pool and is waited on, so the context user
                    // and channel are set before NavigateToStartPage chooses a page.
                    Task.Run(async () =>
                    {
                        await LoadSettings();
                    }).Wait();
                }
                catch(Exception ex)
                {
                    // Wait wraps failures in an AggregateException, whose ToString includes inner
                    // exceptions, so this text match still finds a malformed-database message
                    // thrown deep inside.
                    if(ex.ToString().Contains("database disk image is malformed"))
                    {//showing here, because main page not loaded
                        MessageHelper.ShowError("ElroTra has become corrupt. Please reinstall ElroTra and if the issue continues contact support@helpdesk.example", "");
                    }
                    // After the message, the exception goes on to the outer catch, which logs it
                    // and skips navigation and the rest of startup.
                    throw;
                }

                NavigationHelper.NavigateToStartPage();
                AppCenterCrashTrackerProvider.Instance.Start();

                // On start, old logs are uploaded if the last upload is more than twelve hours
                // old. The timer fires once, 60 seconds later.
                if (!ApplicationSettings.LastLogsUpload.HasValue || DateTime.UtcNow.Subtract(ApplicationSettings.LastLogsUpload.Value).TotalHours > 12)
                {
                    //Delay uploading old errors, to spread out dB usage
                    Device.StartTimer(TimeSpan.FromSeconds(1 * 60), () =>
                    {
                        try
                        {
                            ElroTra.Mobile.Services.MobileErrorsService.UploadLogs();
                        }
                        catch { }
                        return false;//stops it
                    });
                    // The timestamp is set when the upload is scheduled, not when it finishes, so
                    // a failed delayed upload is not retried until the limit passes again.
                    ApplicationSettings.LastLogsUpload = DateTime.UtcNow;
                }

                MobileError.AddRecentPage("[APP_START]");
                IsInBackground = false;
                base.OnStart();
                await Task.Delay(10);

                ApplicationSettings.IsInDarkMode = await DependencyService.Get<IDarkModeDetector>().IsInDarkMode();
                NetworkHelper.Instance.StartWatchingNetwork();
                // The license check waits 90 seconds inside its task, so on a cold start it runs
                // after the restored context is in place.
                UpdateUserLicenseAndLogLevel();
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
