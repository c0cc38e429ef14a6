/*
 * Holds one thumbnail's data as plain settable properties, with no logic of its own, mixing
 * Xamarin.Forms ImageSource values with string, numeric and flag fields.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class ThumbnailAnalyzerModel
    {
        public string Id { get; set; }
        public ImageSource ShowImage { get; set; }
        public string HighRank { get; set; }
        public ImageSource Image { get; set; }
        public ImageSource HeatImage { get; set; }
        public string BitmapImage { get; set; }
        public string HeatBitmapImage { get; set; }
        public double Score { get; set; }
        /// <summary>
        /// Nothing here keeps StringScore in step with Score; whoever sets one must set the other.
        /// </summary>
        public string StringScore { get; set; }
        public bool IsCurrent { get; set; }
        public double OrganizerScore { get; set; }
        public bool LowRankImage { get; set; }
        public bool HighRankImage { get; set; }
    }
}
