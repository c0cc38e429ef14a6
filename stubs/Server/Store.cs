// Stand-in for the product's back end and the outside pages the app fetches: the in-memory data, loaded from seed.json and changed by the calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Stubs.Server
{
    public class Store
    {
        public class Account { public string Email { get; set; } }

        public class Channel
        {
            public string YouTubeId { get; set; }
            public string Owner { get; set; }
            public string Title { get; set; }
            public string ThumbnailUrl { get; set; }
            public string BannerUrl { get; set; }
            public long SubscriberCount { get; set; }
            public bool HasSubscriberCountHidden { get; set; }
            public LicenseTypes LicenseType { get; set; }
            public string GoogleRefreshToken { get; set; }
            public Dictionary<Guid, Guid> Tokens { get; } = new Dictionary<Guid, Guid>(); // user id -> channel token
            public Guid Id => ToGuid(YouTubeId);
        }

        public class Video : YouTubeVideoProxy
        {
            public int DaysAgo { get; set; }
            public bool HasCaptions { get; set; }
            public bool HasCards { get; set; }
            public bool HasEndScreens { get; set; }
            public bool HasMaxResThumbnail { get; set; }
            public long FacebookLikes { get; set; }
        }

        public class Playlist : PlaylistProxy { public List<string> VideoIds { get; set; } = new List<string>(); }

        public class Comment : YouTubeCommentProxy
        {
            public int HoursAgo { get; set; }
            public bool IsDeleted { get; set; }
        }

        public class News : IndustryNewsProxy { public int DaysAgo { get; set; } }

        public class Milestone : ChannelMilestoneProxy { public int DaysAgo { get; set; } }

        public class User
        {
            public Guid Id { get; set; }
            public Guid Token { get; set; }
            public string Email { get; set; }
            public string TimeZoneId { get; set; }
            public string GoogleRefreshToken { get; set; }
            public MobileLicenseTypes License { get; set; } = MobileLicenseTypes.Limited;
            public List<DateTime> Lookups { get; } = new List<DateTime>();
        }

        public record Grant(string Kind, string Email, string Scope, string ClientId, string RedirectUri, DateTime Expires);

        public class Purchase
        {
            public MobileSubscriptionProxy Claim { get; set; }
        }

        public class Mail
        {
            public string To { get; set; }
            public string Subject { get; set; }
            public string Html { get; set; }
            public DateTime Sent { get; set; }
        }

        public class MobileAction
        {
            public Guid? UserId { get; set; }
            public int ActionType { get; set; }
            public string Data { get; set; }
            public int MobileLicenseType { get; set; }
            public DateTime Date { get; set; }
        }

        public class Analysis
        {
            public string Id { get; set; }
            public string VideoId { get; set; }
            public byte[] Image { get; set; }
            public byte[] Heatmap { get; set; }
            public double Score { get; set; }
        }

        // Seeded.
        public List<Account> Accounts { get; set; } = new List<Account>();
        public List<Channel> Channels { get; set; } = new List<Channel>();
        public List<Video> Videos { get; set; } = new List<Video>();
        public List<Playlist> Playlists { get; set; } = new List<Playlist>();
        public List<Comment> Comments { get; set; } = new List<Comment>();
        public List<News> IndustryNews { get; set; } = new List<News>();
        public List<Milestone> Milestones { get; set; } = new List<Milestone>();
        public List<CannedResponseProxy> CannedResponses { get; set; } = new List<CannedResponseProxy>();
        public List<TagListProxy_v2> TagLists { get; set; } = new List<TagListProxy_v2>();
        public List<VideoTopicProxy> Topics { get; set; } = new List<VideoTopicProxy>();

        // Made by the calls.
        public List<User> Users { get; } = new List<User>();
        public Dictionary<string, Grant> Grants { get; } = new Dictionary<string, Grant>();
        public List<Purchase> Purchases { get; } = new List<Purchase>();
        public List<Mail> Outbox { get; } = new List<Mail>();
        public List<MobileAction> MobileActions { get; } = new List<MobileAction>();
        public List<MobileErrorProxy> MobileErrors { get; } = new List<MobileErrorProxy>();
        public List<Analysis> Thumbnails { get; } = new List<Analysis>();

        // Fixed per seed (the seed file's bytes): the key of the user and channel tokens, so that they outlive a restart.
        byte[] secret;

        public static Store Load(string path)
        {
            var s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), ServerHost.Json);
            s.secret = File.ReadAllBytes(path);
            var now = DateTime.UtcNow;
            foreach (var v in s.Videos)
            {
                v.DatePublished = now.AddDays(-v.DaysAgo);
                v.Url = "https://www.youtube.com/watch?v=" + v.Id;
                v.Thumbnail = $"https://i.ytimg.com/vi/{v.Id}/hqdefault.jpg";
                v.Tags ??= new List<string>();
            }
            foreach (var p in s.Playlists)
                p.UploadDate = now.AddDays(-30);
            foreach (var c in s.Comments)
            {
                c.Id = ToGuid(c.YouTubeId);
                c.IsReply = c.ParentThreadId != null;
                c.ParentThreadId ??= c.YouTubeId;
                c.CommentDate = now.AddHours(-c.HoursAgo);
                c.AuthorChannelUrl = "http://www.youtube.com/channel/" + c.AuthorChannelId;
                c.AuthorProfileImageUrl = $"https://yt3.ggpht.com/ytc/{c.AuthorChannelId}=s48";
                c.VideoThumbnailUrl = s.Videos.First(v => v.Id == c.VideoId).Thumbnail;
            }
            foreach (var n in s.IndustryNews)
                n.DatePublished = now.AddDays(-n.DaysAgo);
            foreach (var m in s.Milestones)
                m.DateAchieved = now.Date.AddDays(-m.DaysAgo);
            return s;
        }

        // As the app does it (ExtensionMethods.ConvertToGuid): the MD5 of the UTF-8 text as a Guid.
        public static Guid ToGuid(string text) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        public string NewToken(string kind, Grant grant)
        {
            var token = kind + "." + Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
            Grants[token] = grant with { Kind = kind };
            return token;
        }

        public Grant FindGrant(string kind, string token) =>
            token != null && Grants.TryGetValue(token, out var g) && g.Kind == kind && g.Expires > DateTime.UtcNow ? g : null;

        Guid Sign(string text) => new Guid(HMACSHA256.HashData(secret, Encoding.UTF8.GetBytes(text))[..16]);

        // A seeded account's user signed in before a restart is made again when first seen.
        public User FindUser(Guid id, Guid token) => token != Sign(id.ToString()) ? null :
            Users.FirstOrDefault(u => u.Id == id) ?? Accounts.Where(a => ToGuid("user:" + a.Email) == id).Select(a => UserOf(a.Email)).FirstOrDefault();

        // Finds or makes the (Limited) user of a Google e-mail, with the channels that e-mail owns linked.
        public User UserOf(string email)
        {
            var u = Users.FirstOrDefault(x => x.Email == email);
            if (u == null)
            {
                var id = ToGuid("user:" + email);
                Users.Add(u = new User { Id = id, Token = Sign(id.ToString()), Email = email });
                foreach (var c in Channels.Where(c => c.Owner == email))
                    Link(u, c);
            }
            return u;
        }

        public void Link(User u, Channel c) => c.Tokens[u.Id] = Sign(u.Id + ":" + c.YouTubeId);

        public Channel LinkedChannel(User u, string youTubeId) => Channels.FirstOrDefault(c => c.YouTubeId == youTubeId && c.Tokens.ContainsKey(u.Id));

        public IEnumerable<Video> VideosOf(Channel c) => Videos.Where(v => v.ChannelId == c.YouTubeId);

        public YouTubeChannelProxy_v2 ChannelProxy(Channel c, Guid userId) => new YouTubeChannelProxy_v2
        {
            Id = c.Id,
            YouTubeId = c.YouTubeId,
            UserId = userId,
            Token = c.Tokens.TryGetValue(userId, out var t) ? t : Guid.Empty,
            // Google access for a linked channel: without one the app signs the channel in again when it is tapped.
            AccessToken = c.Tokens.ContainsKey(userId) ? NewToken("access", new Grant("access", c.Owner, "https://www.googleapis.com/auth/youtube", null, null, DateTime.UtcNow.AddHours(1))) : null,
            Title = c.Title,
            ThumbnailUrl = c.ThumbnailUrl,
            BannerUrl = c.BannerUrl,
            SubscriberCount = c.SubscriberCount,
            HasSubscriberCountHidden = c.HasSubscriberCountHidden,
            LicenseType = c.LicenseType,
            UploadsCount = VideosOf(c).Count(),
            VideoViewsCount = VideosOf(c).Sum(v => v.Views)
        };

        public UserProxy_v2 UserProxy(User u) => new UserProxy_v2
        {
            Id = u.Id,
            Token = u.Token,
            Email = u.Email,
            TimeZoneId = u.TimeZoneId,
            MobileLicenseType = u.License,
            LogLevel = LogLevels.Error,
            YouTubeChannels = Channels.Where(c => c.Tokens.ContainsKey(u.Id)).Select(c => ChannelProxy(c, u.Id)).ToList()
        };

        // Achieved in the last 30 days, then the next step of each count (10, 25, 50, 100, 250 ...).
        public List<ChannelMilestoneProxy> MilestonesOf(Channel c)
        {
            var list = Milestones.Where(m => m.ChannelId == c.YouTubeId && m.DateAchieved >= DateTime.UtcNow.AddDays(-30))
                .OrderByDescending(m => m.DateAchieved).Cast<ChannelMilestoneProxy>().ToList();
            var counts = new[]
            {
                (ChannelMilestoneTypes.Uploads, (long)VideosOf(c).Count()),
                (ChannelMilestoneTypes.Subscribers, c.SubscriberCount),
                (ChannelMilestoneTypes.Views, VideosOf(c).Sum(v => v.Views))
            };
            foreach (var (type, count) in counts)
            {
                var next = NextMilestone(count);
                list.Add(new ChannelMilestoneProxy { ChannelId = c.YouTubeId, MilestoneType = type, MilestoneValue = next, ToGoValue = next - count });
            }
            return list;
        }

        static long NextMilestone(long count)
        {
            for (long p = 10; ; p *= 10)
            {
                foreach (var step in new[] { p, p * 5 / 2, p * 5 })
                {
                    if (step > count)
                        return step;
                }
            }
        }

        // YouTube's count: the tags, quotes around tags with spaces, and the commas between them.
        public static int TagsLength(IEnumerable<string> tags) =>
            tags.Sum(t => t.Length + (t.Contains(' ') ? 2 : 0) + 1) - (tags.Any() ? 1 : 0);

        static readonly HashSet<string> StopWords = new HashSet<string> { "the", "and", "for", "with", "how", "from", "your", "you" };

        public static HashSet<string> Words(string text) =>
            new HashSet<string>(new string((text ?? "").ToLowerInvariant().Select(ch => char.IsLetterOrDigit(ch) ? ch : ' ').ToArray())
                .Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(w => w.Length > 2 && !StopWords.Contains(w)));

        public static HashSet<string> WordsOf(Video v) => Words(v.Title + " " + string.Join(" ", v.Tags));
    }
}
