/*
 * Builds Feature items from a fixed list of release-note strings, each Id derived from its note's
 * text by ConvertToGuid.
 */
using System.Collections.Generic;
using System.Linq;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;

namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// The release notes this build ships, shown once after an update to it.
    /// </summary>
    public class FeaturesService : BaseService
    {
        static readonly string[] _releaseNotes =
        {
            "Thumbnail Analyzer: see where viewers look first on your thumbnails.",
            "Milestones: celebrate and share your channel's subscriber, view and upload milestones.",
            "Live subscriber count on your channel's home."
        };

        public static List<Feature> GetFeatures()
        {
            return _releaseNotes.Select(d => new Feature { Id = d.ConvertToGuid(), Description = d }).ToList();
        }

        public static bool HasNewFeatures()
        {
            // True whenever _releaseNotes holds at least one note, so with the three notes here it
            // returns true.
            return GetFeatures().Any();
        }
    }
}
