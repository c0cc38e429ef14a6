namespace ElroTra.Mobile.Services.Thumbnail
{
    /// <summary>
    /// A thumbnail analysis: images are base64; Extension "Size" means the image was refused for
    /// its size.
    /// </summary>
    public class ThumbnailHeatmapResult
    {
        public string Id { get; set; }

        public string Thumbnail { get; set; }

        public string Heatmap { get; set; }

        public double Score { get; set; }

        public bool? CurrentThumbnail { get; set; }

        public string Extension { get; set; }
    }
}
