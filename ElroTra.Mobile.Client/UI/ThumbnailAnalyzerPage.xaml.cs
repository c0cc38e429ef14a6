/*
 * When the page appears, fills the view model's list of thumbnail results for the video held in
 * App.Instance.ContextVideoForBinding. It reloads only when that video differs from the static
 * oldVideo or the list is empty. If ThumbnailService returns no saved heatmap results, it
 * downloads the video's own thumbnail and adds one placeholder entry. Otherwise it scores each
 * result against the entry flagged as the current thumbnail, labels the top OrganizerScore
 * "Recommended" and re-sorts the list in descending order. Any exception is logged and the busy
 * flag is cleared.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElroTra.Mobile.Data;
using ElroTra.Mobile.Services;
using ElroTra.Mobile.Client;
using Newtonsoft.Json;

using ElroTra.Mobile.Services.Thumbnail;
using System.IO;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThumbnailAnalyzerPage : BasePage<ThumbnailAnalyzerViewModel>
    {


        /// <summary>
        /// Backed by BindingContext, so the getter yields null whenever the binding context is not
        /// a ThumbnailAnalyzerViewModel.
        /// </summary>
        public override ThumbnailAnalyzerViewModel ViewModel
        {
            get
            {
                return BindingContext as ThumbnailAnalyzerViewModel;
            }
            set
            {
                BindingContext = value;
            }
        }





        public ThumbnailAnalyzerPage()
        {

            InitializeComponent();
            // Appearing fires on every visit to the page, not just the first, which is why
            // OnAppear checks whether a reload is needed.
            Appearing += OnAppear;
        }

        private async void OnAppear(object sender, EventArgs e)
        {
            try
            {
                if (!(BindingContext is ThumbnailAnalyzerViewModel viewModel))
                {
                    return;
                }

                viewModel._video = App.Instance.ContextVideoForBinding;
                // oldVideo is static, so it persists across page and view-model instances; an
                // unchanged video with an existing list keeps the loaded results.
                if (ThumbnailAnalyzerViewModel.oldVideo == viewModel._video && viewModel.ThumbnailAnalyzers.Any())
                {
                    return;
                }

                ViewModel.IsBusy = true;
                var savedThumbnailAnalyzers = await ThumbnailService.GetSavedThumbnailHeatmap(viewModel._video, viewModel.channelToken.ToString());
                ThumbnailAnalyzerViewModel.oldVideo = viewModel._video;

                if (savedThumbnailAnalyzers == null)
                {


                    // Each ImageSource gets its own factory creating a fresh MemoryStream over the
                    // same bytes, since a stream consumed by one image cannot be reread by
                    // another.
                    byte[] image = await ImageService.DownloadImage(viewModel._video.Thumbnail);
                    viewModel.ThumbnailAnalyzers.Add(new ThumbnailAnalyzerModel
                    {
                        Id = "0",
                        HeatBitmapImage = "",
                        BitmapImage = "",

                        HighRank = " ",
                        StringScore = "No Thumbnail",
                        OrganizerScore = 0,
                        Score = 0,
                        HeatImage = ImageSource.FromStream(() => new MemoryStream(image)),
                        Image = ImageSource.FromStream(() => new MemoryStream(image)),
                        ShowImage = ImageSource.FromStream(() => new MemoryStream(image)),
                        IsCurrent = true
                    });

                    ViewModel.IsBusy = false;
                    return;
                }




                foreach (var item in savedThumbnailAnalyzers)
                {

                    // Every score is measured against the current thumbnail's score;
                    // GetRelativeScore performs the comparison.
                    double relativeScore = ViewModel.GetRelativeScore(item.Score, savedThumbnailAnalyzers.FirstOrDefault(x => x.CurrentThumbnail == true).Score);


                    // The sign selects the wording and the magnitude fills the text, e.g. -12
                    // gives "12% Less Effective". Exactly 0 also takes the "Less Effective"
                    // branch.
                    var positiveScore = relativeScore < 0 ? Math.Abs(relativeScore) : relativeScore;
                    viewModel.ThumbnailAnalyzers.Add(new ThumbnailAnalyzerModel
                    {
                        Id = item.Id,
                        HeatBitmapImage = item.Heatmap,
                        BitmapImage = item.Thumbnail,

                        HighRank = " ",
                        StringScore = item.CurrentThumbnail == true ? " Current Thumbnail" : relativeScore > 0 ? " " + positiveScore + "% Improvement" : " " + positiveScore + "% Less Effective",
                        OrganizerScore = item.CurrentThumbnail == true ? 0 : relativeScore,
                        Score = item.CurrentThumbnail == true ? item.Score : relativeScore,
                        HeatImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(item.Heatmap))),
                        Image = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(item.Thumbnail))),
                        ShowImage = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(item.Heatmap))),
                        IsCurrent = item.CurrentThumbnail == true ? true : false,
                        LowRankImage = (relativeScore < 0 && item.CurrentThumbnail != true) ? true : false,
                        HighRankImage = (relativeScore > 0 && item.CurrentThumbnail != true) ? true : false

                    });

                }



                // Ascending OrderBy then Last picks the largest OrganizerScore. The current
                // thumbnail counts as 0, so it wins only if no other entry scores above 0.
                var highestRank = ViewModel.ThumbnailAnalyzers.OrderBy(x => x.OrganizerScore).Last();

                foreach (var item in ViewModel.ThumbnailAnalyzers)
                {
                    // Clears the " " placeholder set at creation so only the recommended entry
                    // shows a label.
                    item.HighRank = "";
                    if(item.Id == highestRank.Id)
                    {
                        item.HighRank = "Recommended";
                    }
                }

                // Builds a new collection rather than sorting in place. For example, scores 15, 0
                // (current), -8 end up ordered 15, 0, -8.
                ViewModel.ThumbnailAnalyzers = ViewModel.ThumbnailAnalyzers.OrderByDescending(x => x.OrganizerScore).ToObservableCollection();
                ViewModel.IsBusy = false;


            }
            catch (Exception ex)
            {
                Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, true);
                // Resets the busy flag, since the exception may have skipped the earlier resets.
                ViewModel.IsBusy = false;
            }






        }




    }
}
