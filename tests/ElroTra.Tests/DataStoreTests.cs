/*
 * Checks the phone's local store and settings against the device folder named by
 * ELROTRA_DEVICE_DIR. Videos and their tags round-trip through DataStore under a key built from
 * the context channel, and ApplicationSettings values are read back from a copied preferences
 * file. The constructor gives every test an empty folder, shutting BlobCache down first so it does
 * not stay open on the folder of the previous test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;
using Xunit;

namespace ElroTra.Tests
{
    /// <summary>
    /// The phone's store as the app uses it: DataStore over BlobCache.Secure and ApplicationSettings
    /// over Preferences, each test on a fresh device folder. Not run beside other tests, since the
    /// device folder and the context user/channel are process-wide.
    /// </summary>
    [CollectionDefinition(nameof(DataStoreTests), DisableParallelization = true)]
    [Collection(nameof(DataStoreTests))]
    public class DataStoreTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test.
        /// </summary>
        public DataStoreTests()
        {
            // A constructor cannot await, so Wait blocks until the shutdown is done; only then
            // does the folder change on the next line.
            BlobCache.Shutdown().Wait();
            // Every test starts on an empty store and no preferences file, whatever an earlier
            // test left.
            Environment.SetEnvironmentVariable("ELROTRA_DEVICE_DIR", Directory.CreateTempSubdirectory("elrotra-device-").FullName);
        }

        [Fact]
        public async Task VideosAreStoredReadByChannelWithoutTheirTagsAndDeleted()
        {
            var channelId = Guid.NewGuid();
            ApplicationSettings.ContextUserId = Guid.NewGuid();
            ApplicationSettings.ContextChannelId = channelId;
            var video = new Video(new YouTubeVideoProxy { Id = "vid1", Title = "First video", Tags = new List<string> { "cats", "funny cats" } });
            // The video and its two tags are written as separate objects; the reads below show the
            // tags come back on the video and also as two VideoTag entries.
            await DataStore.InsertObject(video);
            await DataStore.InsertObjects(video.TagsList.ToList());
            // Shutting the cache down here means the reads below must come back from what was
            // written, not from a cache still open from the inserts.
            await BlobCache.Shutdown();

            // The key is built from the context channel current at this point, so it stays valid
            // only while that channel is set.
            var channelKey = BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId);
            var videos = await DataStore.GetObjects<Video>(channelKey);
            Assert.Equal("First video", Assert.Single(videos).Title);
            Assert.Equal(new[] { "cats", "funny cats" }, videos[0].TagsList.Select(t => t.TagValue));
            Assert.Equal(2, (await DataStore.GetObjects<VideoTag>(channelKey)).Count);

            // Under another context channel the same call builds a different key and finds
            // nothing; the channel is then set back so channelKey matches again.
            ApplicationSettings.ContextChannelId = Guid.NewGuid();
            Assert.Empty(await DataStore.GetObjects<Video>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId)));
            ApplicationSettings.ContextChannelId = channelId;

            await DataStore.DeleteObjects(videos);
            Assert.Empty(await DataStore.GetObjects<Video>(channelKey));
            // Deleting the videos leaves their two VideoTag entries under the channel key.
            Assert.Equal(2, (await DataStore.GetObjects<VideoTag>(channelKey)).Count);
        }

        [Fact]
        public void SettingsAreReadBackFromThePreferencesFileAfterARestart()
        {
            // With no preferences file yet, LogLevel reads as Error.
            Assert.Equal(LogLevels.Error, ApplicationSettings.LogLevel);
            var userId = Guid.NewGuid();
            var uploaded = new DateTime(2024, 5, 6, 7, 8, 9);
            ApplicationSettings.ContextUserId = userId;
            ApplicationSettings.ContextUserEmail = "creator@example.com";
            ApplicationSettings.HasShownMilestonesNewUserMessage = true;
            ApplicationSettings.SubscriberErrorCount = 2;
            ApplicationSettings.LastLogsUpload = uploaded;
            ApplicationSettings.LogLevel = LogLevels.Debug;

            // A restarted phone has only the file: open a copy of it in another device folder.
            var restarted = Directory.CreateTempSubdirectory("elrotra-device-").FullName;
            // Only preferences.json is copied, so every value asserted below must have been
            // written to that file and not kept only in memory.
            File.Copy(Path.Combine(Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR"), "preferences.json"), Path.Combine(restarted, "preferences.json"));
            Environment.SetEnvironmentVariable("ELROTRA_DEVICE_DIR", restarted);

            Assert.Equal(userId, ApplicationSettings.ContextUserId);
            Assert.Equal("creator@example.com", ApplicationSettings.ContextUserEmail);
            Assert.True(ApplicationSettings.HasShownMilestonesNewUserMessage);
            Assert.Equal(2, ApplicationSettings.SubscriberErrorCount);
            // The DateTime must come back equal to the exact second that was set.
            Assert.Equal(uploaded, ApplicationSettings.LastLogsUpload);
            Assert.Equal(LogLevels.Debug, ApplicationSettings.LogLevel);
        }
    }
}
