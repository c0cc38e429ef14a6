/*
 * An abstract base view model for pages that holds bindable UI state: the busy flag, empty-panel
 * texts, loading text, and the footer button captions and commands. The constructor builds three
 * commands. ContextMenuCommand stores the tapped item and pushes a popup wrapping ContextMenuView,
 * so a subclass must set that view before the menu opens. The share and watch commands act on
 * App.Instance.ContextVideo rather than on a command parameter. While running, each of them clears
 * its own command and rebuilds it in a finally block. LoadViewModel is an empty virtual hook for
 * subclasses.
 */
using FFImageLoading.Forms;
using System;
using System.Windows.Input;
using Akavache;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;
using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Client.UI
{
    public abstract class BasePageViewModel : BindableObject
    {
        #region Bindable Properties
        public static readonly BindableProperty ContextMenuCommandProperty = BindableProperty.Create(nameof(ContextMenuCommand), typeof(ICommand), typeof(BasePageViewModel));
        public static readonly BindableProperty ContextMenuItemProperty = BindableProperty.Create(nameof(ContextMenuItem), typeof(object), typeof(BasePageViewModel));
        public static readonly BindableProperty EmptyPanelNoteProperty = BindableProperty.Create(nameof(EmptyPanelNote), typeof(string), typeof(EmptyPanelView));
        public static readonly BindableProperty EmptyPanelTipProperty = BindableProperty.Create(nameof(EmptyPanelTip), typeof(string), typeof(EmptyPanelView));
        public static readonly BindableProperty FooterButton1CommandProperty = BindableProperty.Create(nameof(FooterButton1Command), typeof(ICommand), typeof(BasePageViewModel));
        public static readonly BindableProperty FooterButton2CommandProperty = BindableProperty.Create(nameof(FooterButton2Command), typeof(ICommand), typeof(BasePageViewModel));
        public static readonly BindableProperty FooterButton1TextProperty = BindableProperty.Create(nameof(FooterButton1Text), typeof(string), typeof(BasePageViewModel));
        public static readonly BindableProperty FooterButton2TextProperty = BindableProperty.Create(nameof(FooterButton2Text), typeof(string), typeof(BasePageViewModel));
        /// <summary>
        /// PrimaryLoadingText shows "Loading..." until a subclass or binding sets it.
        /// </summary>
        public static readonly BindableProperty PrimaryLoadingTextProperty = BindableProperty.Create(nameof(PrimaryLoadingText), typeof(string), typeof(EmptyPanelView), "Loading...");
        public static readonly BindableProperty ShareVideoCommandProperty = BindableProperty.Create(nameof(ShareVideoCommand), typeof(ICommand), typeof(BasePageViewModel));
        /// <summary>
        /// IsBusy defaults to true, so a page counts as busy from construction until a subclass
        /// sets it to false.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(BasePageViewModel), defaultValue: true);
        public static readonly BindableProperty UpdatingInterfaceProperty = BindableProperty.Create(nameof(UpdatingInterface), typeof(bool), typeof(BasePageViewModel), false);
        public static readonly BindableProperty WatchVideoCommandProperty = BindableProperty.Create(nameof(WatchVideoCommand), typeof(ICommand), typeof(BasePageViewModel));
        #endregion

        #region Public properties
        public ICommand ContextMenuCommand
        {
            get { return (ICommand)GetValue(ContextMenuCommandProperty); }
            set { SetValue(ContextMenuCommandProperty, value); }
        }
        public object ContextMenuItem
        {
            get { return GetValue(ContextMenuItemProperty); }
            set { SetValue(ContextMenuItemProperty, value); }
        }
        /// <summary>
        /// This is a plain CLR property with no change notification; its current value is read each
        /// time the context menu opens.
        /// </summary>
        public View ContextMenuView { get; set; }
        public string EmptyPanelNote
        {
            get { return (string)GetValue(EmptyPanelNoteProperty); }
            set { SetValue(EmptyPanelNoteProperty, value); }
        }
        public string EmptyPanelTip
        {
            get { return (string)GetValue(EmptyPanelTipProperty); }
            set { SetValue(EmptyPanelTipProperty, value); }
        }
        public ICommand FooterButton1Command
        {
            get { return (ICommand)GetValue(FooterButton1CommandProperty); }
            set { SetValue(FooterButton1CommandProperty, value); }
        }
        public ICommand FooterButton2Command
        {
            get { return (ICommand)GetValue(FooterButton2CommandProperty); }
            set { SetValue(FooterButton2CommandProperty, value); }
        }
        public string FooterButton1Text
        {
            get { return (string)GetValue(FooterButton1TextProperty); }
            set { SetValue(FooterButton1TextProperty, value); }
        }
        public string FooterButton2Text
        {
            get { return (string)GetValue(FooterButton2TextProperty); }
            set { SetValue(FooterButton2TextProperty, value); }
        }
        public virtual bool IsListPageViewModel { get; set; }
        public string PrimaryLoadingText
        {
            get { return (string)GetValue(PrimaryLoadingTextProperty); }
            set { SetValue(PrimaryLoadingTextProperty, value); }
        }
        public ICommand ShareVideoCommand
        {
            get { return (ICommand)GetValue(ShareVideoCommandProperty); }
            set { SetValue(ShareVideoCommandProperty, value); }
        }
        /// <summary>
        /// This is a settable delegate property rather than an event, so assigning to it replaces
        /// any handler stored earlier.
        /// </summary>
        public EventHandler<bool> IsBusyChange { get; set; }
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        public bool UpdatingInterface
        {
            get { return (bool)GetValue(UpdatingInterfaceProperty); }
            set { SetValue(UpdatingInterfaceProperty, value); }
        }
        public ICommand WatchVideoCommand
        {
            get { return (ICommand)GetValue(WatchVideoCommandProperty); }
            set { SetValue(WatchVideoCommandProperty, value); }
        }
        #endregion

        public BasePageViewModel()
        {
            // Command<object> passes the binding's CommandParameter through as the item argument.
            ContextMenuCommand = new Command<object>(ContextMenu);
            ShareVideoCommand = new Command(ShareVideo);
            WatchVideoCommand = new Command(WatchVideo);
        }
        async void ContextMenu(object item)
        {
            try
            {
                // The item is stored before the popup is pushed, so content bound to
                // ContextMenuItem already sees it when the popup appears.
                ContextMenuItem = item;
                await NavigationHelper.PushPopupAsync(new ContextMenuPopup(ContextMenuView));
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }
        /// <summary>
        /// Because this is async void, callers cannot await the load or observe its exceptions.
        /// </summary>
        public virtual async void LoadViewModel()
        {

        }
        async void ShareVideo()
        {
            try
            {
                // Clearing the bound command means a second tap has nothing to execute while the
                // share sheet is open; the finally block restores a fresh command even if sharing
                // throws.
                ShareVideoCommand = null;
                // The video comes from app-wide state. A null ContextVideo skips sharing silently,
                // and the command is still restored.
                Video video = App.Instance.ContextVideo;
                if (video != null)
                {
                    await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
                    {
                        Uri = video.Url,
                        Title = video.Title
                    });
                    // The event is tracked only after RequestAsync returns without throwing.
                    EventTracker.TrackEvent(MobileActionTypes.Video_Details_ShareUrl);
                }
            }
            catch (Exception e)
            {
                // Unlike the context-menu handler, the video handlers pass true as an extra fourth
                // argument to LogError.
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                System.Reflection.MethodBase.GetCurrentMethod().Name, e, true);
            }
            finally
            {
                ShareVideoCommand = new Command(ShareVideo);
            }
        }
        void WatchVideo()
        {
            try
            {
                // This uses the same clear-and-restore guard, but WatchVideo is synchronous, so
                // the command is null only for the length of this call.
                WatchVideoCommand = null;
                Video video = App.Instance.ContextVideo;
                if (video != null)
                {
                    // The event is tracked before the Uri is built, so a malformed or relative Url
                    // throws in new Uri, is logged, and still counts as tracked.
                    EventTracker.TrackEvent(MobileActionTypes.Video_Details_WatchVideo);
                    Device.OpenUri(new Uri(video.Url));
                }
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                                System.Reflection.MethodBase.GetCurrentMethod().Name, e, true);
            }
            finally
            {
                WatchVideoCommand = new Command(WatchVideo);
            }
        }
    }
}
