/*
 * Supplies canned responses to the base list view model: the local read yields null when no
 * context channel is set, the remote read calls the service directly, and results are ordered by
 * name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Display the canned response list for selection
    /// </summary>
    public class CannedResponseSelectPageViewModel:BaseListPageViewModel<CannedResponse>
    {
        public override bool IsSortable => true;

        #region Override Methods

        protected override async Task<List<CannedResponse>> GetLocalItems()
        {
            // Without a context channel this returns null rather than an empty list; the remote
            // read has no such check.
            if (App.Instance.ContextChannel==null)
            {
                return null;
            }

            return await CannedResponsesService.GetLocalAsync().ConfigureAwait(false);
        }
        protected override async Task<List<CannedResponse>> GetRemoteItems()
        {

            return await CannedResponsesService.GetRemoteAsync().ConfigureAwait(false);
        }

        protected override List<CannedResponse> SortItems(List<CannedResponse> items)
        {
            // OrderBy is stable, so responses with equal names keep their incoming order.
            return items.OrderBy(i => i.Name).ToList();
        }
        #endregion
    }
}
