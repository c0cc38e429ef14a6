/*
 * Xamarin.Forms page that hides the comments badge through its view model each time it appears,
 * logging any failure instead of throwing.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Mobile.Data.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentsListPage : BasePage<CommentsListPageViewModel>
    {
        public override CommentsListPageViewModel ViewModel 
        { 
            // The "as" cast yields null when BindingContext is another type, so HideBadge would
            // then throw, and the handler below would catch and log that.
            get => BindingContext as CommentsListPageViewModel;
            set => BindingContext = value; 
        }

        /// <summary>
        /// Comments List Page Constructor
        /// </summary>
        public CommentsListPage()
        {
            InitializeComponent();

            // Appearing fires on every visit, not just the first.
            Appearing += CommentsListPage_Appearing;
        }

        void CommentsListPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                ViewModel.HideBadge();
            }
            catch (Exception ex)
            {
                // Swallowing the exception keeps a badge error from crashing navigation.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
