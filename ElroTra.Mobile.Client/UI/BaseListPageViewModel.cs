/*
 * Base view model for list pages whose rows are BaseModel items, shown through a bindable
 * ObservableCollection in Items. Data arrives from GetLocalItems and GetRemoteItems overrides,
 * from background preloading, and from ItemSaved messages. Most paths end in UpdateItems, which
 * merges the incoming items into the current rows by Id on the main thread, runs ProcessItems and
 * the optional sort, then assigns a new collection. Preload tasks and LoadViewModel share
 * PreloadedItems and IsPreloading under _isPreloadingLock, so preloaded rows are either handed to
 * LoadViewModel or merged directly. LoadViewModel reloads fully when the context channel changes
 * and only from remote once RemoteLoadInterval minutes have passed; Dispose ends the message
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// The BaseModel constraint supplies the Id, IsNew and IsDeleted members that every merge in
    /// this class relies on.
    /// </summary>
    public abstract class BaseListPageViewModel<T> : BasePageViewModel, ElroTra.Mobile.Client.Code.IPageOrientationAware, ElroTra.Mobile.Client.Code.Interfaces.IBusyViewModel, IDisposable where T : BaseModel
    {
        #region Constructor

        public BaseListPageViewModel()
        {
            // This is only the first RefreshCommand instance, because Refresh swaps the command
            // for null while it runs and then builds a new one.
            RefreshCommand = new Command(Refresh);
            IsBusyChange += IsBusyChangeHandler;
            // Keeps the list in step with single-item changes broadcast elsewhere in the app. The
            // subscription is this list's own and stays active until Dispose is called.
            MessagingCenter.Subscribe<object, T>(this, Mobile.Data.Helpers.MessagingCenterKeys.ItemSaved.ToString(), (s, item) =>
            {
                // The handler edits a copy of the rows, so the bound collection is left alone
                // until it is rebuilt below.
                var items = Items.ToList();

                // A new item, or one this list does not hold yet (another list may have cleared its
                // IsNew first), is shown only if it passes the page filter. IsNew is cleared either
                // way, so a later message for the same item is handled as an update.
                if ((item.IsNew || !items.Any(i => i.Id == item.Id)) && !item.IsDeleted)
                {
                    if (MeetsFilterCriteria(item))
                    {
                        items.Add(item);
                    }

                    item.IsNew = false;
                }
                else if (item.IsDeleted && items.Any(i => i.Id == item.Id))
                {
                    // A deleted item that this list holds is removed; a deleted item that it does
                    // not hold falls through every branch and changes nothing.
                    items.RemoveAll(i => i.Id == item.Id);
                }
                else if (!MeetsFilterCriteria(item))
                {
                    items.RemoveAll(i => i.Id == item.Id);
                }

                // The edited list, with the message's item in place of its row, replaces the rows
                // through UpdateItems, which sorts them and rebuilds the collection.
                Items = new ObservableCollection<T>();
                // Because Items has just been emptied, UpdateItems adds every row anew. For
                // example, with rows 1 and 2 and an edited, unfiltered item 2, no branch matches
                // and the Select swaps in the message's copy of row 2.
                UpdateItems(items.Select(i => i.Id == item.Id ? item : i).ToList(), true);
            });
        }

        /// <summary>
        /// Without this call the subscription made in the constructor stays in place and ItemSaved
        /// messages keep reaching this instance.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<object, T>(this, Mobile.Data.Helpers.MessagingCenterKeys.ItemSaved.ToString());
        }

        #endregion

        #region Constants and Fields

        public override bool IsListPageViewModel { get; set; } = true;

        /// <summary>
        /// Each static BindableProperty here backs the instance property of the same name through
        /// GetValue and SetValue, with a null default and one-way binding.
        /// </summary>
        public static readonly BindableProperty DeleteItemCommandProperty = BindableProperty.Create("DeleteItemCommand", typeof(ICommand), typeof(BaseListPageViewModel<T>), null, BindingMode.OneWay);

        public static readonly BindableProperty ItemLongPressedCommandProperty = BindableProperty.Create("ItemLongPressedCommand", typeof(ICommand), typeof(BaseListPageViewModel<T>), null, BindingMode.OneWay);

        /// <summary>
        /// Guards IsPreloading and PreloadedItems, which the two preload tasks and LoadViewModel
        /// read and change from different threads.
        /// </summary>
        public object _isPreloadingLock = new object();

        /// <summary>
        /// Gathers local and remote results while preloading is active; it is emptied when a
        /// preload starts and again when the remote preload task ends.
        /// </summary>
        public List<T> PreloadedItems { get; set; } = new List<T>();

        /// <summary>
        /// The default collection is created once, when this static field is initialized for each
        /// T.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create("Items", typeof(ObservableCollection<T>), typeof(BaseListPageViewModel<T>), new ObservableCollection<T>(), BindingMode.OneWay);

        public static readonly BindableProperty ItemSelectedCommandProperty = BindableProperty.Create("ItemSelectedCommand", typeof(ICommand), typeof(BaseListPageViewModel<T>), null, BindingMode.OneWay);

        /// <summary>
        /// Set by derived pages; FilterDialogClosed resets and restores the tap command on this
        /// popup's view model.
        /// </summary>
        protected Popup FilterPopup { get; set; }

        protected Popup SettingsPopup { get; set; }

        public static readonly BindableProperty NewItemsCountProperty = BindableProperty.Create("NewItemsCount", typeof(string), typeof(BaseListPageViewModel<T>), null, BindingMode.OneWay);

        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create("RefreshCommand", typeof(ICommand), typeof(BaseListPageViewModel<T>), null, BindingMode.OneWay);

        public static readonly BindableProperty ShowFilterCommandProperty = BindableProperty.Create("ShowFilterCommand", typeof(ICommand), typeof(BaseListPageViewModel<T>), null, BindingMode.OneWay);

        public static readonly BindableProperty ShowSettingsCommandProperty = BindableProperty.Create("ShowSettingsCommand", typeof(ICommand), typeof(BaseListPageViewModel<T>), null, BindingMode.OneWay);

        public static readonly BindableProperty ViewModelLoadedCommandProperty = BindableProperty.Create("ViewModelLoadedCommand", typeof(ICommand), typeof(BaseListPageViewModel<T>), null, BindingMode.OneWay);

        #endregion

        #region Properties

        /// <summary>
        /// Channel the current rows were loaded for; LoadViewModel compares it with
        /// App.Instance.ContextChannel to decide on a full reload.
        /// </summary>
        public Guid? CurrentContextChannelId { get; set; }

        public ICommand DeleteItemCommand
        {
            get
            {
                return (ICommand)GetValue(DeleteItemCommandProperty);
            }

            set
            {
                SetValue(DeleteItemCommandProperty, value);
            }
        }

        public bool IsPreloading { get; set; }

        /// <summary>
        /// While this is false, PerformSort returns the list as given and SortItems is never
        /// called.
        /// </summary>
        public virtual bool IsSortable { get { return false; } }

        public ICommand ItemLongPressedCommand
        {
            get
            {
                return (ICommand)GetValue(ItemLongPressedCommandProperty);
            }

            set
            {
                SetValue(ItemLongPressedCommandProperty, value);
            }
        }

        public ObservableCollection<T> Items
        {
            get
            {
                return (ObservableCollection<T>)GetValue(ItemsProperty);
            }

            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        public ICommand ItemSelectedCommand
        {
            get
            {
                return (ICommand)GetValue(ItemSelectedCommandProperty);
            }

            set
            {
                SetValue(ItemSelectedCommandProperty, value);
            }
        }

        public string NewItemsCount
        {
            get
            {
                return (string)GetValue(NewItemsCountProperty);
            }

            set
            {
                SetValue(NewItemsCountProperty, value);
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return (ICommand)GetValue(RefreshCommandProperty);
            }

            set
            {
                SetValue(RefreshCommandProperty, value);
            }
        }

        /// <summary>
        /// Starting 30 days back puts the first elapsed-time check far past the 180-minute
        /// interval, so a remote-only load is already due.
        /// </summary>
        public virtual DateTime RemoteLoadDate { get; set; } = DateTime.UtcNow.AddDays(-30);

        /// <summary>
        /// Measured in minutes against DateTime.UtcNow minus RemoteLoadDate, so 180 means three
        /// hours.
        /// </summary>
        public virtual int RemoteLoadInterval { get { return 180;  } }

        public ICommand ShowFilterCommand
        {
            get
            {
                return (ICommand)GetValue(ShowFilterCommandProperty);
            }

            set
            {
                SetValue(ShowFilterCommandProperty, value);
            }
        }

        public ICommand ShowSettingsCommand
        {
            get
            {
                return (ICommand)GetValue(ShowSettingsCommandProperty);
            }

            set
            {
                SetValue(ShowSettingsCommandProperty, value);
            }
        }

        public ICommand ViewModelLoadedCommand
        {
            get
            {
                return (ICommand)GetValue(ViewModelLoadedCommandProperty);
            }

            set
            {
                SetValue(ViewModelLoadedCommandProperty, value);
            }
        }

        #endregion

        #region Methods

        #region Abstracts

        /// <summary>
        /// This method will be asynchronously performed when the view model should refresh its data. It should handle checking for a network connection, etc.
        /// </summary>
        protected virtual async Task<List<T>> GetLocalItems()
        {
            // The base returns null; UpdateItems treats null as an empty list, and the preload
            // tasks skip it.
            return await Task.FromResult((List<T>)null);
        }

        /// <summary>
        /// This method will be asynchronously performed when the view model should refresh its data. It should handle checking for a network connection, etc.
        /// </summary>
        protected virtual async Task<List<T>> GetRemoteItems()
        {
            return await Task.FromResult((List<T>)null);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Setting the text to an empty string is how the badge is cleared; UpdateBadge calls this
        /// when there is nothing new.
        /// </summary>
        public void HideBadge()
        {
            NewItemsCount = "";
        }

        public void IsBusyChangeHandler(object sender, bool isBusy)
        {
        }

        /// <summary>
        /// This method should be overridden to filter channels based on a specific page's unique filter capabilities. For example, all Comments can not be marked as Approved / Unapproved.
        /// </summary>
        protected virtual bool MeetsFilterCriteria(T item)
        {
            return true;
        }

        /// <summary>
        /// Assigning a new collection that holds the same rows raises a change on Items, so bound
        /// views rebuild for the new orientation.
        /// </summary>
        public void PageOrientationUpdated(Proxies.Enums.PageOrientations newOrientation)
        {
            try
            {
                if (Items != null && Items.Any())
                {
                    var items = Items.ToList();
                    this.Items = new ObservableCollection<T>(items);
                }
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// A failing SortItems is logged and the unsorted input is returned, so a sort error never
        /// loses rows.
        /// </summary>
        private List<T> PerformSort(List<T> items)
        {
            if (!IsSortable)
            {
                return items;
            }

            try
            {
                this.UpdatingInterface = true;
                return SortItems(items);
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false);
                return items;
            }
            finally
            {
                this.UpdatingInterface = false;
            }
        }

        /// <summary>
        /// Downloads data locally or from the web to populate an observable collection for the view model without displaying data in the UI. 
        /// NOTE: If desired this should be overridden and should already call the base method at the end of its work.
        /// </summary>
        public virtual void PreloadViewModel()
        {
            try
            {
                lock (_isPreloadingLock)
                {
                    IsPreloading = true;
                    // Clearing here drops rows left over from an earlier preload before new
                    // results are appended.
                    PreloadedItems.Clear();
                }

                Task.Run(async () =>
                {
                    try
                    {
                        var localItems = await GetLocalItems();

                        if (localItems != null && localItems.Count > 0)
                        {
                            // The decision is captured inside the lock, but the awaited
                            // UpdateItems call has to happen outside it, because C# does not allow
                            // await inside a lock block.
                            var isPreloading = false;
                            lock (_isPreloadingLock)
                            {
                                if (IsPreloading)
                                {
                                    PreloadedItems.AddRange(localItems);
                                    isPreloading = true;
                                }
                            }

                            if (!isPreloading)
                            {
                                // Finished pre-loading quickly, just load the response assuming they haven't called LoadViewModel() yet.
                                await UpdateItems(localItems);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false);
                    }
                });

                Task.Run(async () =>
                {
                    try
                    {
                        // Preloading ends when this remote task finishes, so a local result that
                        // arrives later finds IsPreloading false and is merged directly.
                        var remoteItems = await GetRemoteItems();

                        if (remoteItems != null && remoteItems.Count > 0)
                        {
                            var isPreloading = false;
                            lock (_isPreloadingLock)
                            {
                                if (IsPreloading)
                                {
                                    PreloadedItems.AddRange(remoteItems);
                                    isPreloading = true;
                                }
                            }

                            if (!isPreloading)
                            {
                                // Finished pre-loading quickly, just load the response assuming they haven't called LoadViewModel() yet.
                                await UpdateItems(remoteItems, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false);
                    }
                    finally
                    {
                        // Finished preloading and no longer want to append preloaded data to data on LoadViewModel(false)
                        lock (_isPreloadingLock)
                        {
                            // This runs even when the remote fetch throws or returns nothing, so a
                            // preload never stays active indefinitely.
                            PreloadedItems.Clear();
                            IsPreloading = false;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false);
            }
        }

        /// <summary>
        /// Hook run on the fully merged list on every UpdateItems call, before sorting.
        /// </summary>
        protected virtual List<T> ProcessItems(List<T> items)
        {
            return items;
        }

        /// <summary>
        /// While the refresh runs, RefreshCommand is null, so the bound view has no command to
        /// invoke again. LoadRemoteItems also sets IsBusy to false in its own finally block.
        /// </summary>
        protected virtual async void Refresh()
        {
            try
            {
                this.RefreshCommand = null;

                // Force show busy indicator for a full refresh
                this.IsBusy = true;

                // Update from the web
                await LoadRemoteItems();
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                this.IsBusy = false;
                this.RefreshCommand = new Command(Refresh);
            }
        }

        /// <summary>
        /// While the settings popup closes, its first button has no command, and the finally block
        /// restores it. Popups whose content is ICommentsPopUpContentView keep their command
        /// throughout.
        /// </summary>
        protected async void SettingsDialogClosed()
        {
            try
            {
                if (!(SettingsPopup.PopupContent is ElroTra.Mobile.Client.Code.Interfaces.ICommentsPopUpContentView))
                {
                    SettingsPopup.ViewModel.PopupButton1TapCommand = null;
                }

                await Code.NavigationHelper.PopPopupAsync();
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                if (!(SettingsPopup.PopupContent is ElroTra.Mobile.Client.Code.Interfaces.ICommentsPopUpContentView))
                {
                    SettingsPopup.ViewModel.PopupButton1TapCommand = new Command(SettingsDialogClosed);
                }
            }
        }

        /// <summary>
        /// Called only through PerformSort, and only when IsSortable is true.
        /// </summary>
        protected virtual List<T> SortItems(List<T> items)
        {
            return items;
        }

        /// <summary>
        /// Counts the badge up in steps every 50 ms on the main thread. The step is max(1,
        /// round(n/50) - 1): for n = 200 it is 3, showing 3, 6 … 198 and then 200 after 67 ticks.
        /// For n = 10 it is 1. Convert.ToInt32 rounds halves to even, so n = 125 gives 2.5 → 2 and
        /// a step of 1. A count of zero or less hides the badge.
        /// </summary>
        protected virtual async Task UpdateBadge(int newItemsCount)
        {
            if (newItemsCount > 0)
            {
                await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        var displayedCount = 0;
                        var step = Math.Max(1, Convert.ToInt32(newItemsCount / 50d) - 1);

                        while (displayedCount < newItemsCount)
                        {
                            if ((displayedCount + step) <= newItemsCount)
                            {
                                displayedCount = displayedCount + step;
                            }
                            else
                            {
                                displayedCount = newItemsCount;
                            }

                            NewItemsCount = displayedCount.ToString();

                            await Task.Delay(50);
                        }
                    }
                    catch (Exception ex)
                    {
                        Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false);
                    }
                });
            }
            else
            {
                HideBadge();
            }
        }

        /// <summary>
        /// Runs on the main thread because it replaces the bound Items. Incoming items are matched
        /// to current rows by Id. A row not yet present is added unless it is deleted, a deleted
        /// match is removed, and any other match is replaced in place. For example, with current
        /// rows 1 and 2 and input 2 (edited), 3 (new) and 4 (deleted), the result is 1, the edited
        /// 2, and 3. A null input leaves only the reprocess and rebuild. On an exception the error
        /// is logged and Items keeps its old value.
        /// </summary>
        public async Task UpdateItems(List<T> items, bool forceHidePrimaryIndicator = false)
        {
            await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    this.UpdatingInterface = true;

                    // The merge works on a snapshot, so the bound collection is replaced only
                    // once, at the end.
                    var totalItems = Items.ToList();

                    // Update existing items or add new ones.
                    foreach (var item in (items ?? new List<T>()))
                    {
                        // An Id repeated in the input matches the row added earlier in this loop,
                        // so the later copy wins.
                        var existingItem = totalItems.FirstOrDefault(i => i.Id == item.Id);

                        if (existingItem == null)
                        {
                            if (!item.IsDeleted)
                            {
                                totalItems.Add(item);
                            }
                        }
                        else if (item.IsDeleted)
                        {
                            totalItems.Remove(existingItem);
                        }
                        else
                        {
                            var index = totalItems.IndexOf(existingItem);
                            totalItems[index] = item;
                        }
                    }

                    totalItems = ProcessItems(totalItems);

                    totalItems = PerformSort(totalItems);

                    this.Items = new ObservableCollection<T>(totalItems);
                }
                catch (Exception ex)
                {
                    Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false);
                }
                finally
                {
                    this.UpdatingInterface = false;
                }
            });
        }

        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Acts only when the filter changed. It closes the popup, empties the list and reloads
        /// local items only inside a Busy scope, leaving remote data until a later refresh or load.
        /// The finally block re-creates the tap command bound to the same filterView whether or not
        /// anything changed.
        /// </summary>
        protected async Task FilterDialogClosed(ElroTra.Mobile.Client.Code.Interfaces.IFilterView filterView)
        {
            try
            {
                if (filterView.HasChanged)
                {
                    // We'll only want to match the regular filter behavior if we're not opening the score factor dialog which also opens the filter popup.
                    if (!(filterView is ElroTra.Mobile.Client.Code.Interfaces.ICommentsPopUpContentView))
                    {
                        this.FilterPopup.ViewModel.PopupButton1TapCommand = null;
                    }

                    ElroTra.Mobile.Client.Code.NavigationHelper.PopPopupAsync();

                    using (new Code.Helpers.Busy(this))
                    {
                        Items = new ObservableCollection<T>();
                        await this.LoadLocalItems();
                    }
                }
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                if (!(filterView is ElroTra.Mobile.Client.Code.Interfaces.ICommentsPopUpContentView))
                {
                    this.FilterPopup.ViewModel.PopupButton1TapCommand = new Command(async (cmd) => await FilterDialogClosed(filterView));
                }
            }
        }

        /// <summary>
        /// A full reload happens when there is no context channel, when no channel has been
        /// recorded, when the channel differs from CurrentContextChannelId, or when preloaded rows
        /// are waiting. Otherwise, rows older than RemoteLoadInterval are merged from remote
        /// without clearing the list. For example, 200 minutes after the last load, 200 &gt; 180
        /// triggers the remote path, and at 100 minutes nothing happens.
        /// </summary>
        public virtual async Task LoadViewModel(bool isBackgroundProcess = true)
        {
            if (App.Instance.ContextChannel == null ||
                !this.CurrentContextChannelId.HasValue ||
                App.Instance.ContextChannel.Id != this.CurrentContextChannelId.Value ||
                (PreloadedItems != null && PreloadedItems.Count > 0))
            {
                await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        using (new Code.Helpers.Busy(this))
                        {
                            this.Items = new ObservableCollection<T>();

                            var shouldAppendPreloadedItems = false;
                            var preloadedItems = new List<T>();
                            // Setting IsPreloading to false inside the lock hands ownership to
                            // this method. Preload tasks still running then merge their late
                            // results through UpdateItems instead of PreloadedItems.
                            lock (_isPreloadingLock)
                            {
                                if (IsPreloading)
                                {
                                    IsPreloading = false;
                                    shouldAppendPreloadedItems = true;
                                    preloadedItems = PreloadedItems.ToList();
                                }
                            }

                            if (shouldAppendPreloadedItems)
                            {
                                // Preloaded some data and haven't loaded remote data yet, just display the preloaded data.
                                await UpdateItems(preloadedItems, true);
                                this.Items = new ObservableCollection<T>(Items.ToList());
                            }
                            else
                            {
                                await RefreshAll();
                            }

                            this.RemoteLoadDate = DateTime.UtcNow;
                            // The channel is recorded from ApplicationSettings.ContextChannelId,
                            // and the next call compares it against
                            // App.Instance.ContextChannel.Id.
                            this.CurrentContextChannelId = Mobile.Data.Configuration.ApplicationSettings.ContextChannelId;

                            if (this.ViewModelLoadedCommand != null && this.ViewModelLoadedCommand.CanExecute(null))
                            {
                                this.ViewModelLoadedCommand.Execute(null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }
                });
            }
            else if (DateTime.UtcNow.Subtract(this.RemoteLoadDate).TotalMinutes > this.RemoteLoadInterval)
            {
                await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await LoadRemoteItems();

                        RemoteLoadDate = DateTime.UtcNow;

                        if (this.ViewModelLoadedCommand != null && this.ViewModelLoadedCommand.CanExecute(null))
                        {
                            this.ViewModelLoadedCommand.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
                    }
                });
            }
        }

        /// <summary>
        /// Errors are logged and not rethrown, so RefreshAll still goes on to the remote load after
        /// a local failure.
        /// </summary>
        protected virtual async Task LoadLocalItems()
        {
            try
            {
                var items = await GetLocalItems();
                await UpdateItems(items);
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// App.Instance.IsBackgroundProcessing is true only for the duration of the remote fetch
        /// and merge. The finally block also clears IsBusy, which ends the indicator that Refresh
        /// turned on.
        /// </summary>
        protected virtual async Task LoadRemoteItems()
        {
            App.Instance.IsBackgroundProcessing = true;

            try
            {
                var remoteItems = await GetRemoteItems();

                await UpdateItems(remoteItems, true);
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, true, "Error updating data.");
            }
            finally
            {
                this.IsBusy = false;
                App.Instance.IsBackgroundProcessing = false;
            }
        }

        /// <summary>
        /// Local rows are shown first, then remote rows are merged over them by Id, so a remote
        /// copy replaces the local copy of the same item.
        /// </summary>
        public async Task RefreshAll()
        {
            Items = new ObservableCollection<T>();
            await LoadLocalItems();
            await LoadRemoteItems();
        }

        #endregion
    }
}
