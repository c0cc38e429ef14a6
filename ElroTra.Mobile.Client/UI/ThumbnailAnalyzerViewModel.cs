/*
 * Runs a page that compares candidate thumbnails for the video taken from
 * App.Instance.ContextVideoForBinding, using heatmaps and scores from ThumbnailService. Commands
 * stored in bindable properties start three flows: picking a photo, toggling between heatmap and
 * plain images, and deleting a thumbnail. Picking checks the storage-read and photo permissions,
 * checks the image width, sends the image as base64 to the service, and adds a model whose score
 * is relative to the thumbnail flagged IsCurrent. ThumbnailAnalyzers is the bound list, and
 * ThumbnailAnalyzersCopy is a snapshot of the same item objects that is used while the bound list
 * is cleared and refilled. IsBusy is set for each flow, and list changes are queued onto the main
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using ElroTra.Mobile.Services.Thumbnail;
using FFImageLoading.Forms;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using CrossMedia = Plugin.Media.CrossMedia;

namespace ElroTra.Mobile.Client.UI
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ThumbnailAnalyzerViewModel : BasePageViewModel
    {
        static public Video oldVideo = null;


        public static readonly BindableProperty AreYouSureDeleteProperty =
            BindableProperty.Create(nameof(AreYouSureDelete), typeof(ICommand), typeof(ThumbnailAnalyzerViewModel));

        public static readonly BindableProperty DeleteHeatMapCommandProperty =
            BindableProperty.Create(nameof(DeleteHeatMapCommand), typeof(ICommand), typeof(ThumbnailAnalyzerViewModel));

        public static readonly BindableProperty GetFirstThumbCommandProperty =
            BindableProperty.Create(nameof(GetFirstThumb), typeof(ICommand), typeof(ThumbnailAnalyzerViewModel));

        public static readonly BindableProperty ShowHeatmapCommandProperty =
            BindableProperty.Create(nameof(ShowHeatmapCommand), typeof(ICommand), typeof(ThumbnailAnalyzerViewModel));

        public static readonly BindableProperty AddNewThumbnailCommandProperty =
            BindableProperty.Create(nameof(AddNewThumbnailCommand), typeof(ICommand), typeof(ThumbnailAnalyzerViewModel));

        /// <summary>
        /// True means the heatmap images are shown. It starts true to match the "Hide Heatmaps"
        /// label set in the constructor, and ShowHeatMapAsync keeps the flag and the label in step.
        /// </summary>
        private bool _showHeatmapBool = true;

        private string _showHeatmap;

        /// <summary>
        /// Captured once at construction and passed to every ThumbnailService call, so later
        /// changes to the app's context video don't reach this instance.
        /// </summary>
        public Video _video = null;
        /// <summary>
        /// Backing list for the page. LoadPhotoAsync replaces it with a new sorted collection, so
        /// bindings must track the property and not a single collection instance.
        /// </summary>
        private ObservableCollection<ThumbnailAnalyzerModel> _thumbnailAnalyzerList = new ObservableCollection<ThumbnailAnalyzerModel>();

        /// <summary>
        /// Holds the same model objects as ThumbnailAnalyzers, not clones. Changing an item through
        /// the copy changes what the bound list shows once the items are re-added.
        /// </summary>
        private ObservableCollection<ThumbnailAnalyzerModel> _thumbnailAnalyzersCopy = new ObservableCollection<ThumbnailAnalyzerModel>();

        /// <summary>
        /// Set by the "No, cancel" button of the delete popup and read after the popup returns.
        /// DeleteImage resets it to false on every early exit.
        /// </summary>
        private bool _deleteCancelled = false;
        /// <summary>
        /// Sent as a string to the service calls. It is read here and again in the constructor.
        /// </summary>
        public Guid channelToken = ApplicationSettings.ContextChannelToken.Value;

        public ThumbnailAnalyzerViewModel()
        {
            ShowHeatMap = "Hide Heatmaps";
            _video = App.Instance.ContextVideoForBinding;
            channelToken = ApplicationSettings.ContextChannelToken.Value;
            // The command's parameter is the ThumbnailAnalyzerModel bound to the tapped item, and
            // it is passed straight into DeleteImage.
            DeleteHeatMapCommand = new Command<ThumbnailAnalyzerModel>(DeleteImage);

            AddNewThumbnailCommand = new Command(() =>
            {
                // The task is started but not awaited, so the command returns at once while
                // permission prompts and the picker run.
                _ = LoadPhotoAsync();
            });
            ShowHeatmapCommand = new Command(() =>
            {
                _ = ShowHeatMapAsync();
            });
            GetFirstThumb = new Command(() =>
            {
                GetLoad();
            });
            // Blocks the constructor until the media plugin has finished initialising, so the
            // IsPickPhotoSupported check below sees its final state.
            CrossMedia.Current.Initialize().GetAwaiter().GetResult();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                MessageHelper.ShowMessage("Thumbnail Analyzer requires permission to photos in order to work and permission has not granted", 3000);
            }
        }

        #region Properties

        public ObservableCollection<ThumbnailAnalyzerModel> ThumbnailAnalyzers
        {
            get { return _thumbnailAnalyzerList; }
            set
            {
                _thumbnailAnalyzerList = value;
                // Raising the change here lets bindings follow a replaced collection, which
                // LoadPhotoAsync relies on when it assigns a newly sorted one.
                OnPropertyChanged(nameof(ThumbnailAnalyzers));
            }
        }

        public ObservableCollection<ThumbnailAnalyzerModel> ThumbnailAnalyzersCopy
        {
            get => _thumbnailAnalyzersCopy;
            set
            {
                _thumbnailAnalyzersCopy = value;
                OnPropertyChanged(nameof(ThumbnailAnalyzersCopy));
            }
        }
        public string ShowHeatMap
        {
            get => _showHeatmap;
            set
            {
                // Assigning the same value returns early, so no change notification is raised.
                if (_showHeatmap == value)
                {
                    return;
                }
                _showHeatmap = value;
                OnPropertyChanged(nameof(ShowHeatMap));
            }
        }
        public bool ShowHeatMapBool
        {
            get => _showHeatmapBool;
            set
            {
                if (_showHeatmapBool == value)
                {
                    return;
                }
                _showHeatmapBool = value;
                OnPropertyChanged(nameof(ShowHeatMapBool));
            }
        }

        public bool DeleteCancelled
        {
            get => _deleteCancelled;
            set
            {
                if (_deleteCancelled == value)
                {
                    return;
                }
                _deleteCancelled = value;
                OnPropertyChanged(nameof(DeleteCancelled));
            }
        }

        #endregion Properties

        #region Commands

        public ICommand AddNewThumbnailCommand
        {
            get { return (ICommand)GetValue(AddNewThumbnailCommandProperty); }
            set { SetValue(AddNewThumbnailCommandProperty, value); }
        }

        public ICommand ShowHeatmapCommand
        {
            get { return (ICommand)GetValue(ShowHeatmapCommandProperty); }
            set { SetValue(ShowHeatmapCommandProperty, value); }
        }

        public ICommand GetFirstThumb
        {
            get { return (ICommand)GetValue(GetFirstThumbCommandProperty); }
            set { SetValue(GetFirstThumbCommandProperty, value); }
        }

        public ICommand DeleteHeatMapCommand
        {
            get { return (ICommand)GetValue(DeleteHeatMapCommandProperty); }
            set { SetValue(DeleteHeatMapCommandProperty, value); }
        }

        public ICommand AreYouSureDelete
        {
            get { return (ICommand)GetValue(AreYouSureDeleteProperty); }
            set { SetValue(AreYouSureDeleteProperty, value); }
        }

        #endregion Commands

        #region Methods

        private async Task GetLoad()
        {
        }

        /// <summary>
        /// Handles the delete command in three stages: confirm with a two-button popup, then run
        /// PushDelete on the main thread, then rebuild the images of the current view mode. Only a
        /// tap on "Yes, delete" reaches the delete stage.
        /// </summary>
        private async void DeleteImage(ThumbnailAnalyzerModel e)
        {
            var buttonClicked = false;
            // Both buttons set buttonClicked and close the popup. Only the cancel button also sets
            // DeleteCancelled, which is how the check below tells the two buttons apart.
            await NavigationHelper.PushPopupAsync(new DeletePopup
            {
                ViewModel =
                {
                    MainText = "Are you sure you want to", SecondaryText = "delete this thumbnail?",
                    PopupButton1IsVisible = true, PopupButton2IsVisible = true, PopupButton1Text = "No, cancel",
                    PopupButton2Text = "Yes, delete",
                    PopupButton1TapCommand = new Command(async () =>
                    {
                        // Button 1 is "No, cancel".
                        buttonClicked = true;
                        DeleteCancelled = true;
                        await NavigationHelper.PopPopupAsync();
                    }),
                    PopupButton2TapCommand = new Command(async () =>
                    {
                        buttonClicked = true;
                        await NavigationHelper.PopPopupAsync();
                    })
                }
            });
            // Continues only when the "Yes, delete" button was tapped. "No, cancel" sets
            // DeleteCancelled, and leaving the popup without tapping either button leaves
            // buttonClicked false. DeleteCancelled is reset here so the next delete starts from a
            // clean state.
            if (DeleteCancelled || !buttonClicked)
            {
                DeleteCancelled = false;
                return;
            }
            async Task PushDelete()
            {
                // The thumbnail flagged IsCurrent is never sent to the service. The user only gets
                // a single "Ok" popup and the list is left unchanged.
                if (e.IsCurrent)
                {
                    await NavigationHelper.PushPopupAsync(new DeletePopup
                    {
                        ViewModel =
                        {
                            MainText = "Cannot Delete Current Thumbnail",
                            PopupButton1IsVisible = false, PopupButton2IsVisible = true,
                            CenterSingleBtnIsVisible = true,
                            PopupButton2Text = "Ok",
                            PopupButton2TapCommand = new Command(async () =>
                            {
                                await NavigationHelper.PopPopupAsync();
                            })
                        }
                    });

                }
                else
                {
                    // After a successful delete, the wait loop below holds execution until 1500 ms
                    // after this moment. For example, if the service answers after 400 ms, the
                    // loop waits about another 1100 ms in 100 ms steps before the list changes. A
                    // slower answer causes no extra wait.
                    var timeStarted = DateTime.UtcNow;
                    var timeToEnd = timeStarted.AddMilliseconds(1500);
                    IsBusy = true;
                    // The snapshot lets the bound list be cleared and then refilled from the copy
                    // once the deleted item has been taken out.
                    ThumbnailAnalyzersCopy =
                        new ObservableCollection<ThumbnailAnalyzerModel>(ThumbnailAnalyzers);
                    // The service call runs on a thread-pool thread and returns a bool. False
                    // leads to the error popup, and the list stays as it was.
                    if (await Task.Run(() =>
                    {
                        return ThumbnailService.DeleteThumbnailHeatmap(_video, channelToken.ToString(), e.Id);
                    }))
                    {
                        while (timeToEnd - DateTime.UtcNow > TimeSpan.Zero)
                        {
                            await Task.Delay(100);
                        }

                        ThumbnailAnalyzersCopy.Remove(e);
                        ThumbnailAnalyzers.Clear();

                        // Picks the item with the highest OrganizerScore among those left as the
                        // single "Recommended" entry. OrderBy is stable, so when scores tie the
                        // last such item in list order wins. Last throws if the copy is empty.
                        var recommended = ThumbnailAnalyzersCopy.OrderBy(x => x.OrganizerScore).Last();
                        foreach (var item in ThumbnailAnalyzersCopy)
                        {
                            // All labels are cleared first, so a label left over from an earlier
                            // recommendation doesn't stay on another item.
                            item.HighRank = "";
                            if (item.Id == recommended.Id)
                            {
                                item.HighRank = "Recommended";
                            }
                        }

                        ThumbnailAnalyzersCopy.OrderBy(x => x.Score).ToList();
                        ThumbnailAnalyzers.AddRange(ThumbnailAnalyzersCopy);
                    }
                    else
                    {
                        await NavigationHelper.PushPopupAsync(new DeletePopup
                        {
                            ViewModel =
                            {
                                MainText = "An Error Occured When Delete Thumbnail, ", SecondaryText = "Try Again.",
                                PopupButton1IsVisible = false, PopupButton2IsVisible = true,
                                CenterSingleBtnIsVisible = true,
                                PopupButton2Text = "Ok",
                                PopupButton2TapCommand = new Command(async () =>
                                {
                                    await NavigationHelper.PopPopupAsync();
                                })
                            }
                        });
                    }
                    // Reached after both success and failure, so the busy state is cleared
                    // whichever way the service answered.
                    IsBusy = false;
                }
            }
            // PushDelete runs on the main thread and is awaited, so the following heatmap refresh
            // starts once the delete has finished.
            await MainThread.InvokeOnMainThreadAsync(PushDelete);
            // Passing true keeps the current heatmap or plain mode and only rebuilds each item's
            // ShowImage and the bound list.
            await ShowHeatMapAsync(true);
        }

        /// <summary>
        /// Toggles or keeps the view mode, then queues the UI work and returns without waiting for
        /// it. A caller that awaits this method therefore continues before the images are swapped,
        /// and IsBusy stays true until the queued work runs.
        /// </summary>
        private async Task ShowHeatMapAsync(bool dontFlip = false)
        {
            IsBusy = true;
            // Example: when the flag is true, a normal tap makes it false and shows plain images,
            // while dontFlip = true leaves it true.
            ShowHeatMapBool = dontFlip ? ShowHeatMapBool : !ShowHeatMapBool;

            // Taken before the queued work runs, so that work iterates the snapshot while it
            // clears and refills the bound list.
            ThumbnailAnalyzersCopy = new ObservableCollection<ThumbnailAnalyzerModel>(ThumbnailAnalyzers);
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (ShowHeatMapBool)
                    {
                        ShowHeatMap = "Hide Heatmaps";
                        foreach (var item in ThumbnailAnalyzersCopy)
                        {
                            // The lambda opens a new stream over freshly decoded bytes each time
                            // the image source is read. The base64 is decoded then, not during
                            // this loop. Each foreach iteration has its own item variable, so each
                            // lambda keeps its own model.
                            item.ShowImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(item.HeatBitmapImage)));
                        }
                    }
                    else
                    {
                        ShowHeatMap = "Show Heatmaps";
                        foreach (var item in ThumbnailAnalyzersCopy)
                        {
                            item.ShowImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(item.BitmapImage)));
                        }
                    }

                    // Clearing and re-adding raises collection change events, so the bound view
                    // picks up the new ShowImage values.
                    ThumbnailAnalyzers.Clear();

                    ThumbnailAnalyzersCopy.OrderBy(x => x.Score).ToList();
                    ThumbnailAnalyzers.AddRange(ThumbnailAnalyzersCopy);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                // Cleared inside the queued work, after the list has been refilled or an exception
                // has been logged.
                IsBusy = false;
            });
        }

        /// <summary>
        /// The pipeline stops at the first failing step, and each stop clears IsBusy before
        /// returning. The steps are: storage-read permission, photo permission, picker support, a
        /// null pick, the width check, a null service result, and an "Size" extension from the
        /// service.
        /// </summary>
        private async Task LoadPhotoAsync()
        {
            IsBusy = true;
            // The photo permission status is read here, but it is only requested after the
            // storage-read permission has been checked and, if needed, requested.
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Photos>();
            if (await Permissions.CheckStatusAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
            {
                if (await Permissions.RequestAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
                {
                    MessageHelper.ShowMessage("Thumbnail Photos Not supported, Permission not granted Please Give Access To Elrotra In Settings", 3000);
                    IsBusy = false;
                    return;
                }
            }

            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Photos>();
                if (status != PermissionStatus.Granted)
                {
                    MessageHelper.ShowMessage("Thumbnail Photos Not supported, Permission not granted Please Give Access To Elrotra In Settings", 3000);
                    IsBusy = false;
                    return;
                }
            }

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                MessageHelper.ShowMessage("Thumbnail Photos Not supported, Permission not granted Please Give Access To Elrotra In Settings", 3000);
                IsBusy = false;
                return;
            }

            // A null result means no photo was chosen. The method then returns quietly with no
            // message.
            var image = await CrossMedia.Current.PickPhotoAsync();
            if (image == null)
            {
                IsBusy = false;
                return;
            }

            // The whole file is read into memory and encoded. The same string is decoded for the
            // image source and sent to the service.
            var pickedImageBase64 = ConvertImageToBase64(image.Path);
            var pickedImage = new CachedImage
            {
                Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(pickedImageBase64)))
            };
            if (pickedImage == null)
            {
                await NavigationHelper.PushPopupAsync(new DeletePopup()
                {
                    ViewModel =
                    {
                        MainText = "Thumbnail Image Needs ", SecondaryText = "to be 1920 X 1080",
                        PopupButton1IsVisible = false, PopupButton2IsVisible = true,
                        CenterSingleBtnIsVisible = true,
                        PopupButton2Text = "Ok",
                        PopupButton2TapCommand = new Command(async () =>
                        {
                            await NavigationHelper.PopPopupAsync();
                        })
                    }
                });

                IsBusy = false;
                return;
            }

            // An image is rejected only when its width is positive and neither 1920 nor 1200. For
            // example, 1280 is rejected, while 1920, 1200, 0 and any negative width all pass on to
            // the service.
            if (1920 != pickedImage.Width && pickedImage.Width > 0 && 1200 != pickedImage.Width)
            {
                await NavigationHelper.PushPopupAsync(new DeletePopup
                {
                    ViewModel =
                    {
                        MainText = "Thumbnail Image Needs ", SecondaryText = "to be 1920 X 1080",
                        PopupButton1IsVisible = false, PopupButton2IsVisible = true,
                        CenterSingleBtnIsVisible = true,
                        PopupButton2Text = "Ok",
                        PopupButton2TapCommand = new Command(async () =>
                        {
                            await NavigationHelper.PopPopupAsync();
                        })
                    }
                });
                IsBusy = false;
                return;
            }

            // A null result is treated as a network failure. Otherwise the result carries Id,
            // Heatmap, Score and Extension, which are used below.
            var result = await ThumbnailService.GetThumbnailHeatmap(_video, channelToken.ToString(), pickedImageBase64);
            if (result == null)
            {
                await NavigationHelper.PushPopupAsync(new DeletePopup()
                {
                    ViewModel =
                    {
                        MainText = "Network Error Please Try Again Later",
                        PopupButton1IsVisible = false, PopupButton2IsVisible = true,
                        CenterSingleBtnIsVisible = true,
                        PopupButton2Text = "Ok",
                        PopupButton2TapCommand = new Command(async () =>
                        {
                            await NavigationHelper.PopPopupAsync();
                        })
                    }
                });
                IsBusy = false;
                return;
            }

            // The service marks a size rejection by returning "Size" in Extension. The same popup
            // is shown as for the local width check.
            if (result.Extension == "Size")
            {
                await NavigationHelper.PushPopupAsync(new DeletePopup
                {
                    ViewModel =
                    {
                        MainText = "Thumbnail Image Needs ", SecondaryText = "to be 1920 X 1080",
                        PopupButton1IsVisible = false, PopupButton2IsVisible = true,
                        CenterSingleBtnIsVisible = true,
                        PopupButton2Text = "Ok",
                        PopupButton2TapCommand = new Command(async () =>
                        {
                            await NavigationHelper.PopPopupAsync();
                        })
                    }
                });
                IsBusy = false;
                return;
            }

            // Building the model and re-sorting are queued onto the main thread. IsBusy is cleared
            // at the end of this method, which can happen before the queued work runs.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // Scores are stored relative to the thumbnail flagged IsCurrent. If no item is
                    // current, FirstOrDefault returns null and the catch below logs and shows the
                    // error, so nothing is added.
                    var relativeScore = GetRelativeScore(result.Score,
                        ThumbnailAnalyzers.FirstOrDefault(x => x.IsCurrent).Score);
                    // The magnitude is used only in the text. The sign decides the label: 0 gives
                    // "0% Less Effective", because only values above 0 read "Improvement".
                    var absScore = relativeScore < 0 ? Math.Abs(relativeScore) : relativeScore;
                    var imageBase64 = ConvertImageToBase64(image.Path);
                    // Unlike the delete path, the new model's OrganizerScore equals its relative
                    // Score. The recommendation then goes to the highest relative score across the
                    // list.
                    ThumbnailAnalyzers.Add(new ThumbnailAnalyzerModel
                    {
                        Id = result.Id,
                        HeatBitmapImage = result.Heatmap,
                        BitmapImage = imageBase64,
                        HighRank = " ",
                        LowRankImage = relativeScore < 0,
                        HighRankImage = relativeScore > 0,
                        HeatImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(result.Heatmap))),
                        Image = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(imageBase64))),
                        Score = relativeScore,
                        StringScore = relativeScore > 0 ? absScore + "% Improvement" : absScore + "% Less Effective",
                        ShowImage = ShowHeatMapBool
                            ? ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(result.Heatmap)))
                            : ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(imageBase64))),
                        OrganizerScore = relativeScore
                    });
                    // Example: with relative scores 0 for the current thumbnail, -12 and 25, the
                    // item at 25 becomes "Recommended" and every other label is blanked.
                    var recommended = ThumbnailAnalyzers.OrderBy(x => x.OrganizerScore).Last();
                    foreach (var item in ThumbnailAnalyzers)
                    {
                        item.HighRank = "";
                        if (item.Id == recommended.Id)
                        {
                            item.HighRank = "Recommended";
                        }
                    }

                    // Assigning a new collection, sorted from highest to lowest OrganizerScore,
                    // puts the recommended item first and raises the property change so the view
                    // rebinds.
                    ThumbnailAnalyzers = ThumbnailAnalyzers.OrderByDescending(x => x.OrganizerScore)
                        .ToObservableCollection();
                }
                catch (Exception ex)
                {
                    // Errors in the queued UI work are logged and not rethrown, so the list keeps
                    // whatever state it had reached before the exception.
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, true);
                }
            });

            IsBusy = false;
        }

        public void LoadViewModel()
        {
        }

        #endregion Methods


        /// <summary>
        /// File.ReadAllBytes reads the whole file in one call and throws if the path can't be read.
        /// </summary>
        private string ConvertImageToBase64(string imagePath)
        {
            return Convert.ToBase64String(File.ReadAllBytes(imagePath));
        }
        
        /// <summary>
        /// Returns the whole-number percentage by which rawScore differs from currentScore, with
        /// the sign set by which score is larger. Example: raw 60 and current 50 give 10 / 50 × 100
        /// = 20, so 20. Raw 40 and current 50 give -40, which becomes 40 after Abs and is then
        /// negated back to -40. Math.Round rounds halves to even, so 2.5 becomes 2. A currentScore
        /// of 0 gives an infinite or NaN result under double arithmetic.
        /// </summary>
        public double GetRelativeScore(double rawScore, double currentScore)
        {
            var roundedScore = Math.Abs(Math.Round((((rawScore - currentScore) / currentScore * 100))));
           if (rawScore < currentScore)
            {
                roundedScore = -roundedScore;
            }
            return roundedScore;
        }
    }
}
