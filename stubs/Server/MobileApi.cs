// Stand-in for the product's back end (www.elrotra.com/mobileapi): checks the app's credentials and answers in the MobileResult envelope.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

// Bodies and query values are then required: a missing one is answered 400 before the handler runs.
#nullable enable annotations

namespace ElroTra.Stubs.Server
{
    public static class MobileApi
    {
        enum Need { Anyone, User, Channel }

        public class EmailReport
        {
            public YouTubeVideoProxy Video { get; set; }
            public string Message { get; set; }
            public string Email { get; set; }
        }

        public class ActionBody
        {
            public int ActionType { get; set; }
            public string Data { get; set; }
            public int MobileLicenseType { get; set; }
        }

        public class ThumbnailItem
        {
            public string Id { get; set; }
            public string VideoId { get; set; }
            public string Image { get; set; }
            public string Thumbnail { get; set; }
            public string Heatmap { get; set; }
            public double Score { get; set; }
            public bool? CurrentThumbnail { get; set; }
            public string Extension { get; set; }
        }

        // Tag explorer and suggested tags lookups per user per 24 hours.
        const int DailyLookups = 50;

        public static void Map(WebApplication app, Store s)
        {
            var api = app.MapGroup("/mobileapi").RequireHost("www.elrotra.com");

            api.MapPost("/users/login", (HttpRequest r, UserProxy_v2 b) => Run(s, r, Need.Anyone, (_, __) =>
            {
                var g = s.FindGrant("access", b.AccessToken);
                if (g == null)
                    return Fail(200, "Google sign-in could not be verified.");
                var u = s.UserOf(g.Email);
                u.TimeZoneId = b.TimeZoneId;
                u.GoogleRefreshToken = b.RefreshToken ?? u.GoogleRefreshToken;
                return Ok(s.UserProxy(u));
            }));
            foreach (var version in new[] { "_v2", "_v3" })
                api.MapGet("/users/getincludingyoutubechannels" + version, (HttpRequest r) => Run(s, r, Need.User, (u, _) => Ok(s.UserProxy(u))));

            // Links the Google account's channel (the first not yet linked to this user, else the first) and issues its token.
            api.MapPost("/youtubechannels/login", (HttpRequest r, YouTubeChannelProxy_v2 b) => Run(s, r, Need.Anyone, (headerUser, _) =>
            {
                var u = s.FindUser(b.UserId, b.Token) ?? headerUser;
                if (u == null)
                    return Fail(401, "Your account is no longer authenticated with ElroTra.", MobileResultMessageCodes.AccessDenied);
                var g = s.FindGrant("access", b.AccessToken);
                if (g == null || !g.Scope.Contains("https://www.googleapis.com/auth/youtube"))
                    return Fail(200, "YouTube access could not be verified.", MobileResultMessageCodes.OAuthTokenRefreshRequired);
                var owned = s.Channels.Where(c => c.Owner == g.Email && s.VideosOf(c).Any()).ToList();
                if (owned.Count == 0)
                    return Fail(200, "Channel not found, please select a channel with at least 1 uploaded video.");
                var channel = owned.FirstOrDefault(c => !c.Tokens.ContainsKey(u.Id)) ?? owned[0];
                if (!channel.Tokens.ContainsKey(u.Id))
                    s.Link(u, channel);
                channel.GoogleRefreshToken = b.RefreshToken ?? channel.GoogleRefreshToken;
                return Ok(s.ChannelProxy(channel, u.Id));
            }));
            api.MapGet("/youtubechannels/GetSubscriberCount", (HttpRequest r, string id) => Run(s, r, Need.User, (u, _) =>
                s.LinkedChannel(u, id) is { } c ? Ok(s.ChannelProxy(c, u.Id)) : Denied()));
            api.MapGet("/youtubechannels/GetMilestones_v2", (HttpRequest r, string id) => Run(s, r, Need.User, (u, _) =>
                s.LinkedChannel(u, id) is { } c ? Ok(s.MilestonesOf(c)) : Denied()));

            api.MapGet("/youtubevideos/getall_v2", (HttpRequest r, string sinceDate) => Run(s, r, Need.Channel, (u, c) =>
                Ok(s.VideosOf(c).Where(v => v.DatePublished >= Since(sinceDate)).OrderByDescending(v => v.DatePublished).Cast<YouTubeVideoProxy>().ToList())));
            api.MapPost("/youtubevideos/addtags_v2", (HttpRequest r, YouTubeVideoProxy b) => Run(s, r, Need.Channel, (u, c) =>
            {
                var v = s.VideosOf(c).FirstOrDefault(x => x.Id == b.Id);
                if (v == null)
                    return Denied();
                var tags = v.Tags.ToList();
                foreach (var t in (b.Tags ?? new List<string>()).Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()))
                {
                    if (!tags.Contains(t, StringComparer.OrdinalIgnoreCase))
                        tags.Add(t);
                }
                return SetTags(v, tags) ?? Ok<YouTubeVideoProxy>(v);
            }));
            api.MapPost("/youtubevideos/updatetag", (HttpRequest r, UpdateTagForVideoProxy b) => Run(s, r, Need.Channel, (u, c) =>
            {
                var v = s.VideosOf(c).FirstOrDefault(x => x.Id == b.YouTubeVideoId);
                if (v == null)
                    return Denied();
                var i = v.Tags.FindIndex(t => string.Equals(t, b.OldTag, StringComparison.OrdinalIgnoreCase));
                if (i < 0 || string.IsNullOrWhiteSpace(b.NewTag))
                    return Fail(200, "The tag to change was not found on the video.");
                var tags = v.Tags.ToList();
                tags[i] = b.NewTag.Trim();
                return SetTags(v, tags.Distinct(StringComparer.OrdinalIgnoreCase).ToList()) ?? Ok<object>(null);
            }));
            api.MapPost("/youtubevideos/removetags", (HttpRequest r, RemoveTagsFromVideoProxy b) => Run(s, r, Need.Channel, (u, c) =>
            {
                var v = s.VideosOf(c).FirstOrDefault(x => x.Id == b.YouTubeVideoId);
                if (v == null)
                    return Denied();
                v.Tags.RemoveAll(t => (b.Tags ?? new List<string>()).Contains(t, StringComparer.OrdinalIgnoreCase));
                return Ok<object>(null);
            }));
            api.MapGet("/youtubevideos/GetPlaylists_v2", (HttpRequest r, string videoId) => Run(s, r, Need.Channel, (u, c) =>
                s.VideosOf(c).Any(v => v.Id == videoId)
                    ? Ok(s.Playlists.Where(p => p.ChannelId == c.YouTubeId && p.VideoIds.Contains(videoId)).Cast<PlaylistProxy>().ToList())
                    : Denied()));

            // Multi-word tags of the other videos (public ones, or this channel's) that share words with this video.
            api.MapGet("/SuggestedTags/GetSuggestedForSearch_v2", (HttpRequest r, string videoId) => Run(s, r, Need.Channel, (u, c) =>
            {
                var v = s.VideosOf(c).FirstOrDefault(x => x.Id == videoId);
                if (v == null)
                    return Denied();
                if (OverQuota(u))
                    return Fail(429, "You have reached the daily tag lookup limit.");
                var own = new HashSet<string>(v.Tags, StringComparer.OrdinalIgnoreCase);
                var words = Store.WordsOf(v);
                var tags = s.Videos.Where(o => o.Id != v.Id && (o.Privacy == VideoPrivacyProxyTypes.Public || o.ChannelId == c.YouTubeId))
                    .SelectMany(o => o.Tags.Select(t => (Tag: t.Trim().ToLowerInvariant(), Video: o)))
                    .Where(x => x.Tag.Contains(' ') && !own.Contains(x.Tag))
                    .GroupBy(x => x.Tag)
                    .Select(g => (Group: g, Shared: Store.Words(g.Key).Count(words.Contains)))
                    .Where(x => x.Shared > 0)
                    .Select(x => new TagScoreProxy(x.Group.Key) { Occurances = x.Group.Count(), Score = Math.Round(10 * x.Shared + 2 * x.Group.Count() + Math.Log10(1 + x.Group.Sum(y => y.Video.Views)), 1) })
                    .OrderByDescending(t => t.Score).Take(20).ToList();
                return Ok(new SuggestedTagsProxy { VideoId = v.Id, Tags = tags });
            }));
            api.MapGet("/tagexplorer/ExploreTag_v2", (HttpRequest r, string tag) => Run(s, r, Need.User, (u, _) =>
            {
                var term = (tag ?? "").Trim().ToLowerInvariant();
                if (term.Length == 0)
                    return Fail(200, "Enter a tag to explore.");
                if (OverQuota(u))
                    return Fail(429, "You have reached the daily tag lookup limit.");
                var pub = s.Videos.Where(v => v.Privacy == VideoPrivacyProxyTypes.Public).ToList();
                var e = Explore(pub, term);
                var words = Store.Words(term);
                var related = pub.SelectMany(v => v.Tags).Select(t => t.Trim().ToLowerInvariant()).Distinct()
                    .Where(t => t != term && (t.Contains(term) || Store.Words(t).Overlaps(words)))
                    .Select(t => new TagScoreProxy(t) { Occurances = pub.Count(v => v.Tags.Contains(t, StringComparer.OrdinalIgnoreCase)), Score = Explore(pub, t).Score })
                    .OrderByDescending(t => t.Score).Take(20).ToList();
                return Ok(new TagExplorerProxy
                {
                    Tag = term,
                    SearchVolume = e.Volume,
                    Competition = e.Competition,
                    Score = e.Score,
                    ScoreDescription = Rating(e.Score),
                    SearchVolumeDescription = Rating(e.Volume),
                    CompetitionDescription = Rating(e.Competition),
                    ScoreRating = Rating(e.Score),
                    TagScores = related,
                    Results = e.Exact.Select((v, i) => new SearchResultProxy { Id = v.Id, Order = i + 1, SearchResultType = SearchResultProxyTypes.Video, Video = v }).ToList(),
                    TotalExactResultCount = e.Exact.Count,
                    TotalResultCount = e.Related,
                    TotalViewCount = e.Exact.Sum(v => v.Views),
                    TotalCommentCount = e.Exact.Sum(v => v.CommentCount),
                    TotalLikesCount = e.Exact.Sum(v => v.Likes),
                    TotalDislikesCount = e.Exact.Sum(v => v.Dislikes)
                });
            }));

            MapSync(api, s, "cannedresponses", "getall_v3", "save_v2", "delete_v2", s.CannedResponses, x => string.IsNullOrWhiteSpace(x.Name) ? "Please enter a Name." : null);
            MapSync(api, s, "taglists", "getall_v3", "save_v3", "delete_v3", s.TagLists, x => string.IsNullOrWhiteSpace(x.Name) ? "Please enter a Name." : null);
            MapSync(api, s, "topics", "getall_v3", "save_v2", "delete_v2", s.Topics, x => string.IsNullOrWhiteSpace(x.Title) || x.Title.Length > 300 ? "Please enter a Title of up to 300 characters." : null);

            api.MapPost("/bestpractices/SendEmailReport_v2", (HttpRequest r, EmailReport b) => Run(s, r, Need.Channel, (u, c) =>
            {
                s.Outbox.Add(new Store.Mail { To = u.Email, Subject = "Best practices report: " + b.Video?.Title, Html = b.Message, Sent = DateTime.UtcNow });
                return Ok(new EmailReport { Video = b.Video, Message = b.Message, Email = u.Email });
            }));

            // Nothing is verified here, so a purchase is recorded unverified and refused, and no subscription is ever found.
            api.MapPost("/payments/ProcessIPhonePayment_v2", (HttpRequest r, MobileSubscriptionProxy b) => Run(s, r, Need.User, (u, _) =>
            {
                b.UserId = u.Id;
                b.DateCreated = DateTime.UtcNow;
                s.Purchases.Add(new Store.Purchase { Claim = b });
                return Fail(200, "Purchase recorded but not verified.");
            }));
            api.MapPost("/payments/GetUserSubscription_v2", (HttpRequest r, MobileSubscriptionProxy b) => Run(s, r, Need.User, (u, _) =>
                Ok(new MobileSubscriptionProxy { UserId = u.Id })));

            api.MapGet("/youtubecomments/getall_v2", (HttpRequest r, string channelId) => Run(s, r, Need.User, (u, _) =>
            {
                var c = s.LinkedChannel(u, channelId);
                if (c == null)
                    return Denied();
                var videos = s.VideosOf(c).Select(v => v.Id).ToHashSet();
                var list = s.Comments.Where(x => !x.IsDeleted && videos.Contains(x.VideoId)).OrderByDescending(x => x.CommentDate).ToList();
                foreach (var x in list.Where(x => !x.IsReply))
                    x.TotalReplyCount = list.Count(y => y.IsReply && y.ParentThreadId == x.YouTubeId);
                return Ok(list.Cast<YouTubeCommentProxy>().ToList());
            }));
            api.MapPost("/youtubecomments/reply_v2", (HttpRequest r, YouTubeCommentProxy b) => Run(s, r, Need.Channel, (u, c) =>
            {
                var parent = FindComment(s, c, b.ParentThreadId, Guid.Empty);
                if (parent == null || parent.IsDeleted)
                    return Denied();
                if (string.IsNullOrWhiteSpace(b.Comment))
                    return Fail(200, "Please write a reply.");
                var id = parent.ParentThreadId + "." + Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
                var reply = new Store.Comment
                {
                    Id = Store.ToGuid(id),
                    YouTubeId = id,
                    ParentThreadId = parent.ParentThreadId,
                    IsReply = true,
                    VideoId = parent.VideoId,
                    VideoThumbnailUrl = parent.VideoThumbnailUrl,
                    Comment = b.Comment,
                    CommentDate = DateTime.UtcNow,
                    AuthorChannelId = c.YouTubeId,
                    AuthorChannelName = c.Title,
                    AuthorChannelUrl = "http://www.youtube.com/channel/" + c.YouTubeId,
                    AuthorProfileImageUrl = c.ThumbnailUrl
                };
                s.Comments.Add(reply);
                s.Videos.First(v => v.Id == reply.VideoId).CommentCount++;
                return Ok<YouTubeCommentProxy>(reply);
            }));
            api.MapPost("/youtubecomments/delete_v2", (HttpRequest r, YouTubeCommentProxy b) => Run(s, r, Need.Channel, (u, c) =>
            {
                var x = FindComment(s, c, b.YouTubeId, b.Id);
                if (x == null)
                    return Denied();
                foreach (var y in s.Comments.Where(y => !y.IsDeleted && (y == x || (!x.IsReply && y.ParentThreadId == x.YouTubeId))))
                {
                    y.IsDeleted = true;
                    s.Videos.First(v => v.Id == y.VideoId).CommentCount--;
                }
                return Ok<object>(null);
            }));
            api.MapPost("/youtubecomments/hide_v2", (HttpRequest r, YouTubeCommentProxy b) => Run(s, r, Need.Channel, (u, c) =>
            {
                var x = FindComment(s, c, b.YouTubeId, b.Id);
                if (u.License < MobileLicenseTypes.MemberPerk || x == null)
                    return Denied();
                x.Hidden = true;
                return Ok<object>(null);
            }));

            api.MapGet("/industrynews/getall_v2", (HttpRequest r) => Run(s, r, Need.User, (u, _) =>
                Ok(s.IndustryNews.OrderByDescending(n => n.DatePublished).Cast<IndustryNewsProxy>().ToList())));
            api.MapPost("/mobileactions/save_v2", (HttpRequest r, ActionBody b) => Run(s, r, Need.Anyone, (u, _) =>
            {
                s.MobileActions.Add(new Store.MobileAction { UserId = u?.Id, ActionType = b.ActionType, Data = b.Data, MobileLicenseType = b.MobileLicenseType, Date = DateTime.UtcNow });
                return Ok<object>(null);
            }));
            api.MapPost("/mobileerrors/save_v2", (HttpRequest r, List<MobileErrorProxy> b) => Run(s, r, Need.Anyone, (u, _) =>
            {
                s.MobileErrors.AddRange(b ?? new List<MobileErrorProxy>());
                return Ok<object>(null);
            }));

            // The current thumbnail (the one i.ytimg.com serves) first, then the analysed uploads.
            api.MapGet("/thumbnails/getsaved_v2", (HttpRequest r, string videoId) => Run(s, r, Need.Channel, (u, c) =>
            {
                if (!s.VideosOf(c).Any(v => v.Id == videoId))
                    return Denied();
                var current = Images.Picture(480, 360, videoId);
                var (heatmap, score) = Images.Heatmap(current);
                var list = new List<ThumbnailItem> { new ThumbnailItem { Id = "current", Thumbnail = Convert.ToBase64String(current), Heatmap = Convert.ToBase64String(heatmap), Score = score, CurrentThumbnail = true } };
                list.AddRange(s.Thumbnails.Where(t => t.VideoId == videoId).Select(t => new ThumbnailItem { Id = t.Id, Thumbnail = Convert.ToBase64String(t.Image), Heatmap = Convert.ToBase64String(t.Heatmap), Score = t.Score, CurrentThumbnail = false }));
                return Ok(list);
            }));
            api.MapPost("/thumbnails/analyze_v2", (HttpRequest r, ThumbnailItem b) => Run(s, r, Need.Channel, (u, c) =>
            {
                if (!s.VideosOf(c).Any(v => v.Id == b.VideoId))
                    return Denied();
                byte[] image;
                try
                {
                    image = Convert.FromBase64String((b.Image ?? "").Substring((b.Image ?? "").IndexOf(',') + 1));
                }
                catch (FormatException)
                {
                    return Fail(200, "The image could not be read.");
                }
                if (Images.Size(image) != (1920, 1080))
                    return Ok(new ThumbnailItem { Extension = "Size" });
                var (heatmap, score) = Images.Heatmap(image);
                var a = new Store.Analysis { Id = Guid.NewGuid().ToString("N"), VideoId = b.VideoId, Image = image, Heatmap = heatmap, Score = score };
                s.Thumbnails.Add(a);
                return Ok(new ThumbnailItem { Id = a.Id, Heatmap = Convert.ToBase64String(heatmap), Score = score, Extension = image[0] == 0x89 ? "png" : "jpg" });
            }));
            api.MapPost("/thumbnails/delete_v2", (HttpRequest r, ThumbnailItem b) => Run(s, r, Need.Channel, (u, c) =>
            {
                if (!s.VideosOf(c).Any(v => v.Id == b.VideoId))
                    return Denied();
                if (b.Id == "current")
                    return Fail(200, "The current thumbnail can't be deleted.");
                s.Thumbnails.RemoveAll(t => t.VideoId == b.VideoId && t.Id == b.Id);
                return Ok<object>(null);
            }));
        }

        // Items of the context channel: getall since a date (tombstones included), save = upsert, delete = soft delete.
        static void MapSync<T>(RouteGroupBuilder api, Store s, string name, string getall, string save, string delete, List<T> items, Func<T, string> invalid) where T : class
        {
            api.MapGet($"/{name}/{getall}", (HttpRequest r, string modifiedSince) => Run(s, r, Need.Channel, (u, c) =>
                Ok(items.Where(x => { dynamic d = x; return d.YouTubeChannelId == c.YouTubeId && d.DateModified >= Since(modifiedSince); }).ToList())));
            api.MapPost($"/{name}/{save}", (HttpRequest r, T b) => Run(s, r, Need.Channel, (u, c) =>
            {
                var error = invalid(b);
                if (error != null)
                    return Fail(200, error);
                dynamic d = b;
                var old = items.FirstOrDefault(x => ((dynamic)x).Id == d.Id);
                if (old != null && ((dynamic)old).YouTubeChannelId != c.YouTubeId)
                {
                    old = null;
                    d.Id = Guid.NewGuid();
                }
                if (d.Id == Guid.Empty)
                    d.Id = Guid.NewGuid();
                var now = DateTime.UtcNow;
                d.YouTubeChannelId = c.YouTubeId;
                d.IsDeleted = false;
                d.DateCreated = old == null ? now : ((dynamic)old).DateCreated;
                d.DateModified = now;
                if (old != null)
                    items.Remove(old);
                items.Add(b);
                return Ok(b);
            }));
            api.MapPost($"/{name}/{delete}", (HttpRequest r, T b) => Run(s, r, Need.Channel, (u, c) =>
            {
                dynamic d = b;
                foreach (dynamic x in items)
                {
                    if (x.Id == d.Id && x.YouTubeChannelId == c.YouTubeId && !x.IsDeleted)
                    {
                        x.IsDeleted = true;
                        x.DateModified = DateTime.UtcNow;
                    }
                }
                return Ok<object>(null);
            }));
        }

        static Guid Header(HttpRequest r, string name) => Guid.TryParse(r.Headers["X-ElroTra-" + name].ToString(), out var g) ? g : Guid.Empty;

        // 401 without a valid user id and token; 403 when the channel token is not this user's for that channel.
        static IResult Run(Store s, HttpRequest r, Need need, Func<Store.User, Store.Channel, IResult> handle)
        {
            lock (s)
            {
                var user = s.FindUser(Header(r, "UserId"), Header(r, "UserToken"));
                if (user == null && need != Need.Anyone)
                    return Fail(401, "Your account is no longer authenticated with ElroTra. Please sign in again.", MobileResultMessageCodes.AccessDenied);
                Store.Channel channel = null;
                if (need == Need.Channel)
                {
                    channel = s.Channels.FirstOrDefault(c => c.Id == Header(r, "ChannelId"));
                    if (channel == null || !channel.Tokens.TryGetValue(user.Id, out var token) || token != Header(r, "ChannelToken"))
                        return Denied();
                }
                return handle(user, channel);
            }
        }

        static IResult Ok<T>(T data) where T : class => Send(MobileResult<T>.CreateSuccessResult(data), 200);

        static IResult Denied() => Fail(403, "You don't have permission to perform this action.", MobileResultMessageCodes.AccessDenied);

        static IResult Fail(int status, string text, MobileResultMessageCodes code = MobileResultMessageCodes.Unknown) =>
            Send(MobileResult<object>.CreateErrorResult(text, Guid.NewGuid(), code), status);

        static IResult Send<T>(MobileResult<T> result, int status) where T : class =>
            Results.Text(JsonSerializer.Serialize(new { result.WasSuccessful, result.Data, result.Messages }, ServerHost.Json), "application/json", Encoding.UTF8, status);

        static DateTime Since(string date) =>
            DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var d) ? d : DateTime.MinValue;

        static IResult SetTags(Store.Video v, List<string> tags)
        {
            if (Store.TagsLength(tags) > 500)
                return Fail(200, "Tags can't be longer than 500 characters in total.");
            v.Tags = tags;
            return null;
        }

        static bool OverQuota(Store.User u)
        {
            u.Lookups.RemoveAll(t => t < DateTime.UtcNow.AddHours(-24));
            if (u.Lookups.Count >= DailyLookups)
                return true;
            u.Lookups.Add(DateTime.UtcNow);
            return false;
        }

        static Store.Comment FindComment(Store s, Store.Channel c, string youTubeId, Guid id) =>
            s.Comments.FirstOrDefault(x => (x.YouTubeId == youTubeId || x.Id == id) && s.VideosOf(c).Any(v => v.Id == x.VideoId));

        static (int Volume, int Competition, int Score, List<Store.Video> Exact, int Related) Explore(List<Store.Video> pub, string term)
        {
            var exact = pub.Where(v => v.Title.ToLowerInvariant().Contains(term) || v.Tags.Any(t => t.ToLowerInvariant().Contains(term))).OrderByDescending(v => v.Views).ToList();
            var words = Store.Words(term);
            var related = pub.Count(v => Store.WordsOf(v).Overlaps(words));
            var tagHits = pub.Sum(v => v.Tags.Count(t => t.ToLowerInvariant().Contains(term)));
            var volume = Math.Min(100, (int)Math.Round(12 * Math.Log10(1 + exact.Sum(v => v.Views)) + 4 * tagHits));
            var competition = pub.Count == 0 ? 0 : 100 * Math.Max(exact.Count, related) / pub.Count;
            var score = volume == 0 ? 0 : Math.Clamp((int)Math.Round(0.6 * volume + 0.4 * (100 - competition)), 0, 100);
            return (volume, competition, score, exact, related);
        }

        static string Rating(int score) => score >= 80 ? "Excellent" : score >= 60 ? "Very Good" : score >= 40 ? "Good" : score >= 20 ? "Fair" : "Poor";
    }
}
