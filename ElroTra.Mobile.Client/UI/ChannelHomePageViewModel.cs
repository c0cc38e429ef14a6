/*
 * Coordinates a channel home page's four subordinate list view models: the videos list loads
 * first, and a command attached to it loads the comments, milestones and news lists afterwards.
 * The three extra lists are preloaded and loaded only when the context user has unlimited access.
 */
using System;
using System.Reflection;
using System.Windows.Input;

using ElroTra.Mobile.Client.Code;

using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI {
    public class ChannelHomePageViewModel : BasePageViewModel {
        #region Bindable Properties

        /// <summary>
        /// Created without a default value, so the command stays null until a caller assigns one.
        /// </summary>
        public static readonly BindableProperty ResetTabIndexCommandProperty = BindableProperty.Create(nameof(ResetTabIndexCommand), typeof(ICommand), typeof(ChannelHomePageViewModel));

        #endregion

        #region Properties

        public ICommand ResetTabIndexCommand {
            get {
                return (ICommand)GetValue(ResetTabIndexCommandProperty);
            }
            set {
                SetValue(ResetTabIndexCommandProperty, value);
            }
        }

        #endregion

        #region Constructors

        public ChannelHomePageViewModel() : base() { }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handler wrapped in the command attached to the videos list; it fully loads the three
        /// preloaded lists one after another.
        /// </summary>
        private async void LoadPreloadedViewModels() {
            try {
                // Detaching the command first keeps it from starting this method again while the
                // awaits below are still running.
                ViewModelForVideosList.ViewModelLoadedCommand = null;

                if (App.Instance.ContextUser.HasUnlimitedAccess) {
                    await ViewModelForCommentsList.LoadViewModel(true);
                    await ViewModelForMilestonesList.LoadViewModel(true);
                    await ViewModelForNewsList.LoadViewModel(true);
                }
            }
            catch (Exception e) {
                // Failures are logged rather than rethrown, because an async void method has no
                // caller to observe them.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e, false);
            }
            finally {
                // Reattached whether loading succeeded or failed, so a later run of the command
                // can try again.
                ViewModelForVideosList.ViewModelLoadedCommand = new Command(LoadPreloadedViewModels);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// All four subordinate view models must be assigned before this is called, since each is
        /// dereferenced without a check.
        /// </summary>
        public async void LoadViewModel() {
            ViewModelForVideosList.ViewModelLoadedCommand = new Command(LoadPreloadedViewModels);
            await ViewModelForVideosList.LoadViewModel();

            if (App.Instance.ContextUser.HasUnlimitedAccess) {
                ViewModelForCommentsList.PreloadViewModel();
                ViewModelForMilestonesList.PreloadViewModel();
                ViewModelForNewsList.PreloadViewModel();
            }
        }

        #endregion

        #region Define Subordinate ViewModels

        /// <summary>
        /// Set from outside; this class never creates these instances itself.
        /// </summary>
        public CommentsListPageViewModel ViewModelForCommentsList {
            get;
            set;
        }

        public MilestonesListPageViewModel ViewModelForMilestonesList {
            get;
            set;
        }

        public NewsListPageViewModel ViewModelForNewsList {
            get;
            set;
        }

        public VideosListPageViewModel ViewModelForVideosList {
            get;
            set;
        }

        #endregion
    }
}
