/*
 * Backs a page that shows one milestone's certificate and lets the user save it to the photo
 * library or share its link. Three commands are exposed as bindable properties and set up in the
 * constructor. Each command handler sets its own command to null while it runs and puts a fresh
 * Command back in its finally block. When Item changes, the milestone's URL is preloaded through
 * MilestonesService. Dispose removes the PropertyChanged handler the constructor attached.
 */
using System;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using System.Windows.Input;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Client.Code;
using System.IO;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using FFImageLoading;
using Xamarin.Essentials;

namespace ElroTra.Mobile.Client.UI
{
    public class MilestonePageViewModel : BaseEditPageViewModel<Data.Models.Milestone>, IDisposable
    {
        /// <summary>
        /// OneWay bindable properties with a null default, so each command is null until the
        /// constructor assigns it.
        /// </summary>
        public static readonly BindableProperty CertificateLoadedCommandProperty = BindableProperty.Create("CertificateLoadedCommand", typeof(ICommand), typeof(MilestonePageViewModel), null, BindingMode.OneWay);

        public ICommand CertificateLoadedCommand
        {
            get { return (ICommand)GetValue(CertificateLoadedCommandProperty); }
            set { SetValue(CertificateLoadedCommandProperty, value); }
        }

        public static readonly BindableProperty SaveCommandProperty = BindableProperty.Create("SaveCommand", typeof(ICommand), typeof(MilestonePageViewModel), null, BindingMode.OneWay);

        public ICommand SaveCommand
        {
            get { return (ICommand)GetValue(SaveCommandProperty); }
            set { SetValue(SaveCommandProperty, value); }
        }

        public static readonly BindableProperty ShareCommandProperty = BindableProperty.Create("ShareCommand", typeof(ICommand), typeof(MilestonePageViewModel), null, BindingMode.OneWay);

        public ICommand ShareCommand
        {
            get { return (ICommand)GetValue(ShareCommandProperty); }
            set { SetValue(ShareCommandProperty, value); }
        }

        public MilestonePageViewModel()
        {            
            CertificateLoadedCommand = new Command(CertificateLoaded);
            PrimaryLoadingText = "Loading certificate...";

            // Subscribed here and removed in Dispose; without that removal the handler stays
            // attached for the object's lifetime.
            PropertyChanged += MilestonePageViewModel_PropertyChanged;
            SaveCommand = new Command(Save);
            ShareCommand = new Command(Share);
        }

        /// <summary>
        /// Invoked when the view reports the certificate has loaded; it ends the busy state that
        /// PrimaryLoadingText is shown during.
        /// </summary>
        private void CertificateLoaded()
        {
            try
            {                
                CertificateLoadedCommand = null;

                // Runs the IsBusy change through the main-thread queue, so it takes effect after
                // this method returns rather than inline.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // Runs even if an exception was logged, so the view always gets a usable command
                // back.
                CertificateLoadedCommand = new Command(CertificateLoaded);
            }
        }


        /// <summary>
        ///  PROPERTY CHANGED EVENT
        /// </summary>
        private void MilestonePageViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Only a change to Item triggers the preload; every other property change is
                // ignored.
                if (e.PropertyName == "Item")
                {
                    //when the item changes update the url
                    if (Item != null)
                    {                        
                        // Skipped when Item is cleared to null.
                        MilestonesService.PreLoadMilestoneUrlAsync(Item);                       
                    }                    
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        

        private async void Save()
        {
            try
            {
                // While the save is awaited, the bound command is null, so the view has no command
                // to invoke; it is restored in finally.
                SaveCommand = null;

                // For example, a MilestoneValue of 10000 formats with "N0" as "10,000" under a
                // culture that uses commas, followed by the type name and " Milestone.png".
                var filename = $"{Item.MilestoneValue.ToString("N0")} {Item.MilestoneType.ToString()} Milestone.png";
                Image localImg = new Image
                {
                    Source = Item.CertificateUrl,
                    Aspect = Aspect.AspectFit
                };

                // The Image exists only to turn CertificateUrl into an ImageSource for the
                // platform's ISavePhoto service; a false result covers both failure and denied
                // permission.
                var saved = await DependencyService.Get<ISavePhoto>().SaveToPhotoAlbum(localImg.Source, filename);

                if (saved)
                {
                    MessageHelper.ShowMessage("Saved to your Photos Library!");
                    EventTracker.TrackEvent(MobileActionTypes.Milestones_Milestone_SavePhoto);
                }
                else
                {
                    MessageHelper.ShowError($"Save failed or you did not grant ElroTra permission to your Photos.{"\n"}{"\n"}(You can modify permissions in Phone Settings).");
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
            finally
            {
                SaveCommand = new Command(Save);
            }
        }

        private async void Share()
        {
            try
            {
                // Same pattern as Save: the command is null until the share request finishes or
                // fails.
                ShareCommand = null;

                var request = new ShareTextRequest
                {
                    Uri = Item.SharingUrl,
                    Title = Item.Title
                };

                // The share sheet gets the milestone's sharing link and title; the event is
                // tracked only if this call does not throw.
                await Xamarin.Essentials.Share.RequestAsync(request);

                EventTracker.TrackEvent(MobileActionTypes.Milestones_Milestone_ShareUrl);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
            finally
            {
                ShareCommand = new Command(Share);
            }
        }

        public  void Dispose()
        {
            // Detaches the handler before the base class disposes.
            PropertyChanged -= MilestonePageViewModel_PropertyChanged;
            base.Dispose();
        }
    }
}
