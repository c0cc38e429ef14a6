/*
 * Supplies the feature list from a local service, wrapped in a completed task. The footer button
 * navigates on to the start page. The footer command is nulled while navigation starts and is
 * restored in finally, even when navigation throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Lists the features new in this version; the footer goes on with the start pages after What's new.
    /// </summary>
    public class WhatsNewPageViewModel : BaseListPageViewModel<Feature>
    {
        public WhatsNewPageViewModel()
        {
            FooterButton1Text = "CONTINUE";
            FooterButton1Command = new Command(Continue);
        }

        protected override Task<List<Feature>> GetLocalItems()
        {
            // Synchronous result wrapped so it fits the base class's async contract.
            return Task.FromResult(FeaturesService.GetFeatures());
        }

        private void Continue()
        {
            try
            {
                FooterButton1Command = null;
                NavigationHelper.NavigateToStartPage(true);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                FooterButton1Command = new Command(Continue);
            }
        }
    }
}
