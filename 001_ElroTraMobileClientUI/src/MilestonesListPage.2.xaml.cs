using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MilestonesListPage : BasePage<MilestonesListPageViewModel>, IDisposable {
        /// <summary>
        /// Loads the page markup at run time; named elements are looked up only after this, so the
        /// load must stay first.
        /// </summary>
        void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::ElroTra.Mobile.Client.UI.MilestonesListPage));
            // FindByName returns the element registered under this name once the markup has
            // loaded.
            MilestonesList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::ElroTra.Mobile.Client.UI.BasePage<global::ElroTra.Mobile.Client.UI.MilestonesListPageViewModel>>(this, "MilestonesList");
        }
    }
}
