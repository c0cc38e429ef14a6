/*
 * Shows the signed-in user's channels as a sortable list and routes both channel selection and
 * channel adding through authentication. The constructor wires the footer and item commands and
 * subscribes to the helper's channel authentication events; Dispose removes those subscriptions.
 * Selecting a channel that has a stored access token switches the app's context channel and
 * navigates to the channel home page. A channel without a token, or any channel when ForceReauth
 * is set, starts authentication instead. A successful authentication merges the app's context
 * channel into Items and navigates, while a failure is logged and shown as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class ChannelsListPageViewModel : BaseListPageViewModel<Channel>, IDisposable
    {
        /// <summary>
        /// Checked when the success handler finishes, so a handler still running at Dispose time
        /// does not attach itself again.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// When true, ItemSelected sends every selection through AddChannel, even for channels that
        /// already hold an access token.
        /// </summary>
        public static readonly BindableProperty ForceReauthProperty = BindableProperty.Create(
            nameof(ForceReauth),
            typeof(bool),
            typeof(ChannelsListPageViewModel),
            default(bool),
            BindingMode.TwoWay, null, null, null, null);

        public bool ForceReauth
        {
            get { return (bool)GetValue(ForceReauthProperty); }
            set { SetValue(ForceReauthProperty, value); }
        }

        public override bool IsSortable => true;

        public static readonly BindableProperty PageUserProperty = BindableProperty.Create(
            propertyName: nameof(PageUser),
            returnType: typeof(User),
            declaringType: typeof(ChannelsListPageViewModel),
            defaultValue: default(User),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: null);

        public User PageUser
        {
            // An unset or null value falls back to the app's context user, so reads return null
            // only when both are null.
            get { return (User)GetValue(PageUserProperty) ?? App.Instance.ContextUser; }
            set { SetValue(PageUserProperty, value); }
        }

        public ChannelsListPageViewModel()
        {
            FooterButton1Command = new Command(AddChannel);
            FooterButton1Text = "ADD CHANNEL";
            ItemSelectedCommand = new Command<Channel>(ItemSelected);
            EmptyPanelNote = "You haven't added any channels yet.";
            PrimaryLoadingText = "Loading channels...";

            // Both handlers stay attached to the helper's events until Dispose removes them.
            AuthenticationHelper.OnChannelAuthenticationFailed += AuthenticationHelper_OnAuthenticationFailed;
            AuthenticationHelper.OnChannelAuthenticationSucceeded += AuthenticationHelper_OnAuthenticationSucceeded;
        }

        private void AuthenticationHelper_OnAuthenticationFailed(object sender, Services.AuthenticatorErrorEventArgs e)
        {
            try
            {
                // When the event carries no exception, a placeholder exception is logged with the
                // event message, so the log entry is still written.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e.Exception ?? new Exception("No auth exception returned."), true, e.Message);
                MessageHelper.ShowError("Channel not found, please select a channel with at least 1 uploaded video.", "");
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private async void AuthenticationHelper_OnAuthenticationSucceeded(object sender, EventArgs e)
        {
            try
            {
                // The handler detaches itself while it runs, so another success event raised
                // during the await does not start a second merge and navigation; the finally block
                // reattaches it.
                AuthenticationHelper.OnChannelAuthenticationSucceeded -= AuthenticationHelper_OnAuthenticationSucceeded;

                // Items and navigation are touched on the main thread, whichever thread raised the
                // event.
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    try
                    {
                        var contextChannel = App.Instance.ContextChannel;
                        if (contextChannel != null)
                        {
                            var items = this.Items.ToList();
                            items.RemoveAll(c => c.Id == contextChannel.Id);
                            items.Add(contextChannel);
                            // A new collection replaces the old one instead of adding in place.
                            // A channel already listed is replaced by the context channel, and the
                            // list is not re-sorted here.
                            this.Items = new System.Collections.ObjectModel.ObservableCollection<Channel>(items);
                            NavigationHelper.NavigateToChannelHomePage();
                        }
                        else
                        {
                            Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, "Unexpected null context channel in channels list authentication succeeded.", false);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // After Dispose the handler stays detached, since reattaching here would keep the
                // disposed view model subscribed.
                if (!_isDisposed)
                {
                    AuthenticationHelper.OnChannelAuthenticationSucceeded += AuthenticationHelper_OnAuthenticationSucceeded;
                }
            }
        }

        private void AddChannel()
        {
            try
            {
                // The footer command is null while authentication is started, and a new one is
                // assigned in finally even when AuthenticateChannel throws. The result arrives
                // later through the authentication events.
                FooterButton1Command = null;
                EventTracker.TrackEvent(Proxies.Enums.MobileActionTypes.Channel_SelectChannel_Create);
                AuthenticationHelper.AuthenticateChannel();
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                FooterButton1Command = new Command(AddChannel);
            }
        }

        public void Dispose()
        {
            _isDisposed = true;
            AuthenticationHelper.OnChannelAuthenticationFailed -= AuthenticationHelper_OnAuthenticationFailed;
            AuthenticationHelper.OnChannelAuthenticationSucceeded -= AuthenticationHelper_OnAuthenticationSucceeded;
            base.Dispose();
        }

        private async void ItemSelected(Channel channel)
        {
            try
            {
                // Clearing the command and setting the background flag bracket the whole
                // selection. The finally block undoes both on every path, including the early
                // return and exceptions.
                ItemSelectedCommand = null;

                App.Instance.IsBackgroundProcessing = true;

                // For example, a channel with a null or empty AccessToken never becomes the
                // context channel here; it goes through AddChannel and then returns.
                if (string.IsNullOrEmpty(channel.AccessToken) || ForceReauth)
                {
                    this.AddChannel();
                    return;
                }

                // If changing the context channel throws, neither tracking nor navigation happens,
                // and the exception is only logged.
                await App.Instance.ChangeContextChannel(channel);
                EventTracker.TrackEvent(Proxies.Enums.MobileActionTypes.Channel_SelectChannel_SelectItem);
                NavigationHelper.NavigateToChannelHomePage();
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                ItemSelectedCommand = new Command<Channel>(ItemSelected);

                App.Instance.IsBackgroundProcessing = false;
            }
        }

        protected override List<Channel> SortItems(List<Channel> items)
        {
            // Default string ordering is culture-sensitive and puts null titles first, so "alpha"
            // sorts before "Beta".
            return items.OrderBy(s => s.Title).ToList();
        }

        protected override async Task<List<Channel>> GetLocalItems()
        {
            // With no context user, null is returned and the service is never queried;
            // GetRemoteItems follows the same rule.
            if (App.Instance.ContextUser == null)
            {
                return null;
            }

            // With ConfigureAwait(false), the continuation may resume off the main thread.
            return await ChannelsService.GetByUserIdLocalAsync(App.Instance.ContextUser.Id).ConfigureAwait(false);
        }

        protected override async Task<List<Channel>> GetRemoteItems()
        {
            if (App.Instance.ContextUser == null)
            {
                return null;
            }

            return await ChannelsService.GetRemoteAsync(App.Instance.ContextUser).ConfigureAwait(false);
        }
    }
}
