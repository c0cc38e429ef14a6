/*
 * Runs a list page of canned responses on top of BaseListPageViewModel. It sets up commands to
 * add, select and delete entries, and gives the base class a local fetch, a remote fetch and
 * ordering by name. Each command handler sets its own command property to null while its async
 * work runs, then assigns a new Command in a finally block. Adding first checks the per-user cap
 * and then opens the edit page with a new entry. Deleting goes through the service and then
 * rebuilds Items without the deleted Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class CannedResponsesListPageViewModel : BaseListPageViewModel<CannedResponse>
    {
        public override bool IsSortable => true;

        public CannedResponsesListPageViewModel() : base()
        {
            ContextMenuView = new CannedResponseContextMenuView(this);
            DeleteItemCommand = new Command<CannedResponse>(DeleteItem);
            FooterButton1Command = new Command(AddCannedResponse);
            FooterButton1Text = "ADD";
            ItemSelectedCommand = new Command<CannedResponse>(ItemSelected);


            EmptyPanelNote = "You haven't added any Canned Responses yet.";
            EmptyPanelTip = "TIP: After adding canned responses, you can press and hold any comment in your comments list to quickly respond to common questions.";
            PrimaryLoadingText = "Loading canned responses...";
        }

        private async void AddCannedResponse()
        {
            try
            {
                FooterButton1Command = null;

                // The cap is read on the calling thread, before the work moves to the main thread.
                var maxAllowedCannedResponses = CannedResponsesService.GetMaxAllowed(App.Instance.ContextUser);

                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        // For example, with a cap of 5 and 5 items, the user sees the upgrade
                        // message and goes to the upgrade page. With 4 items, the edit page opens.
                        if (Items.Count >= maxAllowedCannedResponses)
                        {
                            MessageHelper.ShowUpgradeMessage("Sorry, you are limited to creating a max of " + maxAllowedCannedResponses + " Canned Responses.");
                            await NavigationHelper.NavigateToUpgradePage();
                            return;
                        }

                        // The new entry is flagged IsNew, stamped with UTC now and tied to the
                        // context channel's Id and YouTubeId. Nothing is added to Items here.
                        await NavigationHelper.NavigateToCannedResponseEditPage(new CannedResponse()
                        {
                            DateModified = DateTime.UtcNow,
                            IsNew = true,
                            ChannelId = App.Instance.ContextChannel.Id,
                            ChannelYouTubeId = App.Instance.ContextChannel.YouTubeId
                        });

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
                // The command is restored in every case, including when the cap stopped the add or
                // an exception was logged.
                FooterButton1Command = new Command(AddCannedResponse);
            }
        }

        private async void DeleteItem(CannedResponse item)
        {
            try
            {
                DeleteItemCommand = null;
                // Open popups are closed before the service delete runs.
                await NavigationHelper.PopAllPopupsAsync();
                var response = await CannedResponsesService.DeleteAsync(item);
                // When the service reports false, Items and tracking are left untouched. The
                // finally block still restores the command.
                if (!response) return;
                var removedCannedResponse = Items.FirstOrDefault(i => i.Id == item.Id);
                if (removedCannedResponse != null)
                {
                    // Items is replaced with a new collection rather than edited in place. For
                    // example, Ids 1,2,3 with 2 deleted become a new collection holding 1,3.
                    var result = Items.Where(i => i.Id != removedCannedResponse.Id).ToList();
                    Items = new System.Collections.ObjectModel.ObservableCollection<CannedResponse>(result);
                }
                // The event is tracked after any successful delete, even when no matching Id was
                // found in Items.
                EventTracker.TrackEvent(MobileActionTypes.CannedResponses_List_Delete);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                DeleteItemCommand = new Command<CannedResponse>(DeleteItem);
            }
        }

        private async void ItemSelected(CannedResponse item)
        {
            // The command is cleared on the calling thread and restored only inside the
            // main-thread lambda's finally block.
            ItemSelectedCommand = null;
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.NavigateToCannedResponseEditPage(item);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    ItemSelectedCommand = new Command<CannedResponse>(ItemSelected);
                }
            });
        }

        protected async override Task<List<CannedResponse>> GetLocalItems()
        {
            // With no context channel this returns null without calling the service.
            // GetRemoteItems has no such check.
            if (App.Instance.ContextChannel == null) return null;
            // ConfigureAwait(false) lets the code after the await resume off the UI thread.
            return await CannedResponsesService.GetLocalAsync().ConfigureAwait(false);
        }

        protected async override Task<List<CannedResponse>> GetRemoteItems()
        {
            return await CannedResponsesService.GetRemoteAsync().ConfigureAwait(false);
        }

        protected override List<CannedResponse> SortItems(List<CannedResponse> items)
        {
            // OrderBy is stable, so entries with equal names keep their fetched order.
            return items.OrderBy(i => i.Name).ToList();
        }
    }
}
