/*
 * Snapshots three milestone display flags from the shared context channel settings when the view
 * is built, then compares them later to the live settings. Toggles run a command that persists
 * those settings, and HasChanged reports whether any flag now differs from the snapshot.
 */
using System;
using System.Reflection;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;

using Configuration = ElroTra.Mobile.Data.Configuration;
namespace ElroTra.Mobile.Client.UI
{
     [XamlCompilation(XamlCompilationOptions.Compile)]
     public partial class MilestonesFilterView : BaseView, IFilterView
     {
          public ICommand ToggledCommand
          {
               get { return (ICommand)GetValue(ToggledCommandProperty); }
               set { SetValue(ToggledCommandProperty, value); }
          }
          /// <summary>
          /// Defaults to null and binds one way.
          /// </summary>
          public static readonly BindableProperty ToggledCommandProperty = BindableProperty.Create("ToggledCommand", typeof(ICommand), typeof(MilestonesFilterView), null, BindingMode.OneWay);
          /// <summary>
          /// Filled once in the constructor, so these keep the values seen at construction for
          /// HasChanged to compare against.
          /// </summary>
          private readonly bool showSubscribers = false;
          private readonly bool showViews = false;
          private readonly bool showUploads = false;

          public MilestonesFilterView()
          {
               // Read before InitializeComponent, so the snapshot exists even if component setup
               // throws.
               showSubscribers = Configuration.ApplicationSettings.ContextChannelSettings.Milestones_ShowSubscribers;
               showViews = Configuration.ApplicationSettings.ContextChannelSettings.Milestones_ShowViews;
               showUploads = Configuration.ApplicationSettings.ContextChannelSettings.Milestones_ShowUploads;
               try
               {
                    InitializeComponent();
                    // Set only after InitializeComponent succeeds; if setup throws, the command
                    // stays null.
                    ToggledCommand = new Command(Toggled);
               }
               catch (Exception exception)
               {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exception);
               }
          }

          private void Toggled()
          {
               try
               {
                    // Saves the whole context channel settings; a failure is logged rather than
                    // rethrown.
                    Configuration.ApplicationSettings.SaveContextChannelSettings();
               }
               catch (Exception exception)
               {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exception, true);
               }
          }

          public bool HasChanged
          {
               // True if any flag differs, e.g. ShowViews false at construction and now true.
               get { return showSubscribers != Configuration.ApplicationSettings.ContextChannelSettings.Milestones_ShowSubscribers ||
                         showViews != Configuration.ApplicationSettings.ContextChannelSettings.Milestones_ShowViews ||
                         showUploads != Configuration.ApplicationSettings.ContextChannelSettings.Milestones_ShowUploads; }
          }
     }
}
