// Stand-in for the app's backend server: friends and profiles, the feed (made from the trips and earned
// badges of users), fist-bumps and comments, notifications made from those events, shares (permalinks,
// share to friends, statistics) and the challenge leaderboards. All in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.Feed;
using JalvoTro.Web.Api.Models.Notifications;
using JalvoTro.Web.Api.Models.Profile;
using JalvoTro.Web.Api.Models.Social;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using FeedComment = JalvoTro.Web.Api.Models.Feed.CommentModel;

namespace ApiServer;

public class FeedEntry {
    public long Id;
    public FeedItemTypeEnum Type;
    public Row Entity;
    public DateTimeOffset Time;
    public List<string> Bumps = new();
    public List<(string User, DateTimeOffset Time, string Text)> Comments = new();
}

public class Note {
    public long Id;
    public string To, From, Comment;
    public NotificationTypeEnum Type;
    public Row Entity;
    public FeedEntry Feed;
    public DateTimeOffset Time = DateTimeOffset.UtcNow;
    public DateTimeOffset? Cleared;
}

public class Share {
    public PermalinkModel Link;
    public string Owner, Kind;
    public Row Entity;
}

public static partial class Server {
    static readonly List<FeedEntry> Feed = new();
    static readonly List<Note> Notes = new();
    static readonly List<Share> Shares = new();
    static readonly List<(string From, string To)> Requests = new();
    static readonly HashSet<(string, string)> Friendships = new();
    static readonly HashSet<(string By, string Whom)> Blocks = new();

    static bool IsFriend(string a, string b) => Friendships.Contains((a, b));
    static IEnumerable<string> FriendsOf(string id) => Friendships.Where(f => f.Item1 == id).Select(f => f.Item2).ToList();
    static bool Blocked(string a, string b) => Blocks.Contains((a, b)) || Blocks.Contains((b, a));
    static T[] Page<T>(HttpContext c, IEnumerable<T> items) => items.Skip(QInt(c, "skip", 0)).Take(QInt(c, "take", 20)).ToArray();
    static void Notify(string to, string from, NotificationTypeEnum type, Row entity = null, FeedEntry feed = null, string comment = null) {
        if (to != from) Notes.Add(new Note { Id = ++_seq, To = to, From = from, Type = type, Entity = entity, Feed = feed, Comment = comment });
    }

    static void Unlink(string a, string b) {
        Friendships.Remove((a, b)); Friendships.Remove((b, a));
        Requests.RemoveAll(r => (r.From == a && r.To == b) || (r.From == b && r.To == a));
    }

    static void Forget(string id) {
        foreach (var f in FriendsOf(id)) Unlink(id, f);
        Requests.RemoveAll(r => r.From == id || r.To == id);
        Blocks.RemoveWhere(b => b.By == id || b.Whom == id);
        Feed.RemoveAll(e => e.Entity.Owner == id);
        Feed.ForEach(e => { e.Bumps.Remove(id); e.Comments.RemoveAll(x => x.User == id); });
        Notes.RemoveAll(n => n.To == id || n.From == id);
        Shares.RemoveAll(s => s.Owner == id);
    }

    // ---- profiles ----
    static string LinkOf(Row entity) => Shares.FirstOrDefault(s => s.Entity == entity)?.Link.Url;
    static Row LiveTrip(string id) => Live("trips").FirstOrDefault(t => t.Owner == id && !Ended(t));
    static IEnumerable<Row> Catches(string id) => Live("waypoints").Where(r => r.Owner == id && IsCatch(r));

    static T Fill<T>(T p, string id, string viewer) where T : ProfileModel {
        var u = Users[id].User;
        p.UserId = Guid.Parse(id);
        p.IsFriend = IsFriend(viewer, id);
        p.IsExpert = Data["experts"].Any(e => string.Equals((string)e, u.UserHandle, StringComparison.OrdinalIgnoreCase));
        p.HasPro = Users[id].Subscriptions.Any();
        (p.FirstName, p.LastName, p.Handle, p.ProfilePhoto, p.BackgroundPhoto) = (u.FirstName, u.LastName, u.UserHandle, u.ProfilePhoto, u.BackgroundPhoto);
        p.LiveTripUrl = LiveTrip(id) is Row live ? LinkOf(live) : null;
        p.Statistics = new ProfileSummaryStats {
            Catches = Catches(id).Count(), Trips = Live("trips").Count(t => t.Owner == id), Friends = FriendsOf(id).Count(),
            Challenges = Live("participants").Count(r => r.Owner == id), Badges = Live("badges").Count(r => r.Owner == id),
        };
        var request = Requests.FirstOrDefault(r => (r.From == viewer && r.To == id) || (r.From == id && r.To == viewer));
        p.PendingRequest = request.From == null ? null : new ProfileModel.FriendRequest { SourceId = Guid.Parse(request.From), TargetId = Guid.Parse(request.To) };
        return p;
    }

    static ProfileModel Profile(string id, string viewer) => Fill(new ProfileModel(), id, viewer);

    static T Logbook<T>(T s, string id) where T : PublicLogbookStatisticsModel, new() {
        var now = DateTimeOffset.UtcNow;
        int MonthsAgo(JToken d) => (now.Year - Date(d).Year) * 12 + now.Month - Date(d).Month;
        int[] ByMonth(IEnumerable<JToken> dates) => Enumerable.Range(0, 12).Select(i => dates.Count(d => MonthsAgo(d) == 11 - i)).ToArray();
        var trips = Live("trips").Where(t => t.Owner == id).ToList();
        s.RecentTripsByMonth = ByMonth(trips.Select(t => t.Item["TripStart"]));
        s.RecentCatchesByMonth = ByMonth(Catches(id).Select(x => x.Item["Timestamp"]));
        s.DistanceMiles = trips.Sum(t => (double?)t.Item["Distance"] ?? 0);
        s.SpeciesCount = Catches(id).Select(x => (long?)x.Item["SubSpeciesId"]).Where(x => x != null).Distinct().Count();
        return s;
    }

    static ChallengeParticipationModel Participation(Row r) => new() {
        ChallengeId = (long)r.Item["TournamentId"], CompletionPercent = (double?)r.Item["CompletionPercent"] ?? 0,
        Completed = As<DateTimeOffset?>(r.Item["Completed"]), Catches = r.Item["CatchWaypointIds"]?.Count() ?? 0,
    };

    static object PublicProfile(string id, string viewer) {
        if (!Users.ContainsKey(id) || Blocked(id, viewer)) return Fail(404, "No such angler.");
        var p = IsFriend(viewer, id) || id == viewer ? Fill(new FriendProfileModel { FriendLogbookStatistics = Logbook(new FriendLogbookStatisticsModel(), id) }, id, viewer) : Fill(new PublicProfileModel(), id, viewer);
        p.LogbookStatistics = Logbook(new PublicLogbookStatisticsModel(), id);
        p.Badges = Live("badges").Where(r => r.Owner == id).Select(r => r.Item.ToObject<UserBadgeModel>()).ToArray();
        var now = DateTimeOffset.UtcNow;
        var mine = Live("participants").Where(r => r.Owner == id).Select(r => (r, t: Tournament((long)r.Item["TournamentId"]))).Where(x => x.t != null).ToList();
        ChallengeParticipationModel[] When(Func<DateTimeOffset, DateTimeOffset, bool> f) => mine.Where(x => f(Date(x.t["Start"]), Date(x.t["End"]))).Select(x => Participation(x.r)).ToArray();
        var o = new ChallengeParticipationOverview { LiveChallenges = When((s, e) => s <= now && now <= e), UpcomingChallenges = When((s, e) => s > now), EndedChallenges = When((s, e) => e < now) };
        (o.TotalLiveChallenges, o.TotalUpcomingChallenges, o.TotalEndedChallenges) = (o.LiveChallenges.Length, o.UpcomingChallenges.Length, o.EndedChallenges.Length);
        p.ChallengeOverview = o;
        return p;
    }

    // ---- feed ----
    static void Publish(FeedItemTypeEnum type, Row entity) {
        var e = new FeedEntry { Id = ++_seq, Type = type, Entity = entity, Time = Date(entity.Item[type == FeedItemTypeEnum.Trip ? "TripEnd" : "Earned"]) };
        if (e.Time == DateTimeOffset.MinValue) e.Time = DateTimeOffset.UtcNow;
        Feed.Add(e);
        if (type == FeedItemTypeEnum.Trip && (long?)entity.Item["Permissions"] != (long)Permissions.Private)
            foreach (var f in FriendsOf(entity.Owner)) Notify(f, entity.Owner, NotificationTypeEnum.TripComplete, entity, e);
    }

    static bool Visible(FeedEntry e, string viewer) {
        var owner = e.Entity.Owner;
        if (Blocked(owner, viewer) || !Live(e.Type == FeedItemTypeEnum.Trip ? "trips" : "badges").Contains(e.Entity)) return false;
        if (owner == viewer) return true;
        var level = e.Type == FeedItemTypeEnum.Trip ? (long?)e.Entity.Item["Permissions"] ?? 0 : (long)Permissions.FriendsOnly;
        return level == (long)Permissions.Public || (level == (long)Permissions.FriendsOnly && IsFriend(viewer, owner));
    }

    static string[] Photos(FeedEntry e) => e.Type != FeedItemTypeEnum.Trip ? new string[0] :
        new[] { (string)e.Entity.Item["PhotoPath"] }.Concat(TripItems("waypoints", e.Entity.Id).Select(w => (string)w.Item["PhotoPath"])).Where(p => !string.IsNullOrEmpty(p)).ToArray();

    static FeedItemModel FeedItem(FeedEntry e, string viewer) {
        var i = e.Entity.Item;
        FeedItemModel m;
        if (e.Type == FeedItemTypeEnum.Trip) {
            var catches = TripItems("waypoints", e.Entity.Id).Where(IsCatch).ToList();
            var photos = Photos(e);
            m = new TripFeedItemModel {
                TripStart = Date(i["TripStart"]), Mode = As<TripMode?>(i["TripMode"]), Name = (string)i["LocationName"], Catches = catches.Count,
                Duration = Date(i["TripEnd"]) - Date(i["TripStart"]), Distance = (double?)i["Distance"] ?? 0,
                Species = catches.Select(x => (long?)x.Item["SubSpeciesId"]).Where(x => x != null).Distinct().Count(),
                Badges = TripItems("badges", e.Entity.Id).Count(), Image = (string)i["PhotoPath"], TotalPhotos = photos.Length, Photos = photos, ReplayUrl = LinkOf(e.Entity),
            };
        }
        else m = new BadgeEarnedFeedItemModel { BrandId = (long?)i["BrandId"] ?? 0, Level = (int?)i["Level"] ?? 0 };
        (m.FeedItemId, m.EntityId, m.Timestamp, m.Type, m.User) = (e.Id, e.Entity.Id, e.Time, e.Type, Profile(e.Entity.Owner, viewer));
        (m.TotalBumps, m.TotalComments, m.BumpedByUser, m.CommentedByUser) = (e.Bumps.Count, e.Comments.Count, e.Bumps.Contains(viewer), e.Comments.Any(x => x.User == viewer));
        m.OtherBumper = e.Bumps.LastOrDefault(b => b != viewer) is string other ? Profile(other, viewer).DisplayName : null;
        m.Comments = e.Comments.Select(x => new FeedComment { User = Profile(x.User, viewer), Timestamp = x.Time, Text = x.Text }).ToArray();
        return m;
    }

    static object FeedPage(HttpContext c, Func<FeedEntry, bool> filter) {
        var me = Me(c);
        var items = Feed.Where(e => Visible(e, me) && filter(e));
        if (QDate(c, "startTime") is DateTimeOffset start) items = items.Where(e => e.Time <= start);
        return Page(c, items.OrderByDescending(e => e.Time).Select(e => FeedItem(e, me)));
    }

    static FeedEntry Entry(HttpContext c, string key) => Feed.FirstOrDefault(e => e.Id.ToString() == Q(c, key) && Visible(e, Me(c)));

    static NotificationModel Notification(Note n) {
        var b = new NotificationModel { Id = n.Id, EntityId = n.Entity?.Id, Timestamp = n.Time, Cleared = n.Cleared, Type = n.Type, SourceUser = Profile(n.From, n.To) };
        var activity = n.Feed == null ? null : new FeedItemNotificationModel.ActivityInfo { Id = n.Feed.Id, Type = n.Feed.Type, Name = (string)n.Feed.Entity.Item["LocationName"] };
        return n.Type switch {
            NotificationTypeEnum.FeedItemComment => new FeedItemCommentNotificationModel(b, activity, n.Comment),
            NotificationTypeEnum.FeedItemBump => new FeedItemNotificationModel(b, activity),
            NotificationTypeEnum.TripComplete or NotificationTypeEnum.TripShared when Live("trips").Contains(n.Entity) => new TripNotificationModel(b, LinkOf(n.Entity), (string)n.Entity.Item["LocationName"]),
            _ => b,
        };
    }

    // ---- friends ----
    static object SendRequest(HttpContext c) {
        var me = Me(c);
        var other = Find(R(c, "id"))?.User.Id;
        if (other == null || other == me) return Fail(404, "No such angler.");
        if (Blocked(me, other)) return Fail(403, "This angler can't be reached.");
        if (IsFriend(me, other)) return null;
        if (Requests.Contains((other, me))) return Accept(c);
        if (!Requests.Contains((me, other))) {
            Requests.Add((me, other));
            Notify(other, me, NotificationTypeEnum.FriendRequest);
        }
        return new ProfileModel.FriendRequest { SourceId = Guid.Parse(me), TargetId = Guid.Parse(other) };
    }

    static object Accept(HttpContext c) {
        var me = Me(c);
        var other = Find(R(c, "id"))?.User.Id;
        if (other == null || !Requests.Remove((other, me))) return Fail(404, "No friend request from this angler.");
        Requests.Remove((me, other));
        Friendships.Add((me, other)); Friendships.Add((other, me));
        foreach (var n in Notes.Where(n => n.To == me && n.From == other && n.Type == NotificationTypeEnum.FriendRequest)) n.Cleared ??= DateTimeOffset.UtcNow;
        return null;
    }

    static Func<HttpContext, JToken, object> WithOther(Action<string, string> act) => (c, b) => {
        if (Find(R(c, "id")) is not Account other) return Fail(404, "No such angler.");
        act(Me(c), other.User.Id);
        return null;
    };

    static IResult Status(object result) => result as IResult ?? Results.Ok();

    // ---- shares ----
    static string KindOf(string pageType) => pageType switch {
        "Trip" => "trips", "Catch" or "Waypoint" => "waypoints", "UserRig" => "userRigs",
        _ when pageType?.StartsWith("User") == true => "userGear", _ => null,
    };

    static IEnumerable<long> BrandsOfGear(long? userGearId) =>
        Get("userGear", userGearId ?? 0) is Row g && Data["gearFamilies"].FirstOrDefault(f => (long)f["Id"] == (long?)g.Item["GearFamilyId"])?["BrandId"] is JToken brand && brand.Type != JTokenType.Null
            ? new[] { (long)brand } : new long[0];

    static IEnumerable<long> BrandsOfRig(Row rig) => rig == null ? new long[0] : new[] { "UserRodId", "UserReelId", "UserLineId" }.SelectMany(k => BrandsOfGear((long?)rig.Item[k]));

    static IEnumerable<long> BrandsOf(Share s) => s.Kind switch {
        "userGear" => BrandsOfGear(s.Entity.Id),
        "userRigs" => BrandsOfRig(s.Entity),
        "trips" => TripItems("waypoints", s.Entity.Id).SelectMany(w => BrandsOf(new Share { Kind = "waypoints", Entity = w })),
        _ => (s.Entity.Item["CurrentGear"] as JArray ?? new JArray()).SelectMany(g => ((string)g["Type"])?.Contains("Rig") == true ? BrandsOfRig(Get("userRigs", (long)g["Id"])) : BrandsOfGear((long)g["Id"])),
    };

    static void MapSocial(WebApplication app) {
        app.On("GET", "/api/v1/Friends/SendRequest/{id}", (c, b) => SendRequest(c));
        app.On("GET", "/api/v1/Friends/Add/{id}", (c, b) => Status(SendRequest(c)));
        app.On("GET", "/api/v1/Friends/Accept/{id}", (c, b) => Status(Accept(c)));
        app.On("POST", "/api/v2/Friends/Accept/{id}", (c, b) => Status(Accept(c)));
        app.On("GET", "/api/v1/Friends/Decline/{id}", WithOther((me, other) => Requests.Remove((other, me))));
        app.On("GET", "/api/v1/Friends/Remove/{id}", WithOther(Unlink));
        app.On("POST", "/api/v1/Friends/Unfriend/{id}", WithOther(Unlink));
        app.On("GET", "/api/v1/Friends/Block/{id}", WithOther((me, other) => { Unlink(me, other); Blocks.Add((me, other)); }));
        app.On("GET", "/api/v1/Friends/Unblock/{id}", WithOther((me, other) => Blocks.Remove((me, other))));

        app.On("GET", "/api/v1/Profile/GetProfile/{id}", (c, b) => PublicProfile(R(c, "id"), Me(c)));
        app.On("GET", "/api/v1/Profile/GetFriends/{id}", (c, b) => FriendsOf(R(c, "id")).Select(f => Profile(f, Me(c))).ToArray());
        app.On("GET", "/api/v1/Profile/GetFriendCount", (c, b) => FriendsOf(Me(c)).Count());
        app.On("GET", "/api/v1/Profile/SearchForAnglers", (c, b) => {
            var text = Q(c, "search") ?? "";
            var found = Users.Values.Where(a => a.User.Id != Me(c) && !Blocked(a.User.Id, Me(c))
                && new[] { a.User.UserHandle, a.User.FirstName, a.User.LastName, $"{a.User.FirstName} {a.User.LastName}", a.User.Email }.Any(s => s?.Contains(text, StringComparison.OrdinalIgnoreCase) == true));
            return new SearchResults { Skip = QInt(c, "skip", 0), Take = QInt(c, "take", 20), SearchText = text, Anglers = Page(c, found.Select(a => Profile(a.User.Id, Me(c)))) };
        });
        app.On("GET", "/api/v1/Profile/GetAnglersYouMayKnow", (c, b) => {
            var me = Me(c);
            var known = FriendsOf(me).SelectMany(FriendsOf).Where(x => x != me && !IsFriend(me, x) && !Blocked(me, x));
            return Page(c, known.GroupBy(x => x).OrderByDescending(g => g.Count()).Select(g => Profile(g.Key, me)));
        });
        app.On("GET", "/api/v1/Profile/GetLiveAnglers", (c, b) => {
            var me = Me(c);
            var friendsOnly = Q(c, "level") is string l && (l == "1" || l.Contains("Friend", StringComparison.OrdinalIgnoreCase));
            var live = Users.Keys.Where(id => LiveTrip(id) is Row t && !Blocked(id, me)
                && (friendsOnly ? IsFriend(me, id) : (long?)t.Item["Permissions"] == (long)Permissions.Public || IsFriend(me, id)));
            return Page(c, live.Select(id => Profile(id, me)));
        });
        app.On("GET", "/api/v1/Profile/GetExperts", (c, b) => Page(c, Users.Keys.Select(id => Profile(id, Me(c))).Where(p => p.IsExpert)));
        app.On("GET", "/api/v1/Profile/GetBumpers", (c, b) => Entry(c, "feedItemId") is FeedEntry e ? e.Bumps.Select(u => Profile(u, Me(c))).ToArray() : Fail(404, "No such feed item."));
        app.On("GET", "/api/v1/Profile/GetChallenges/{id}", (c, b) => Live("participants").Where(r => r.Owner == R(c, "id")).Select(Participation).ToArray());

        app.On("GET", "/api/v1/Feed/GetFeedItems", (c, b) => {
            var me = Me(c);
            return QInt(c, "level", (int)Permissions.Public) switch {
                (int)Permissions.Public => FeedPage(c, e => e.Type == FeedItemTypeEnum.Trip && (long?)e.Entity.Item["Permissions"] == (long)Permissions.Public),
                (int)Permissions.FriendsOnly => FeedPage(c, e => e.Entity.Owner == me || IsFriend(me, e.Entity.Owner)),
                _ => FeedPage(c, e => e.Entity.Owner == me),
            };
        });
        app.On("GET", "/api/v1/Feed/GetFeedItems/{id}", (c, b) => FeedPage(c, e => e.Entity.Owner == R(c, "id")));
        app.On("GET", "/api/v1/Feed/GetFeedItem", (c, b) => Entry(c, "feedItemId") is FeedEntry e ? FeedItem(e, Me(c)) : Fail(404, "No such feed item."));
        app.On("GET", "/api/v1/Feed/GetFeedItemPhotos", (c, b) => Entry(c, "feedItemId") is FeedEntry e ? Photos(e) : Fail(404, "No such feed item."));
        app.On("POST", "/api/v1/Feed/BumpFeedItem", (c, b) => {
            if (Entry(c, "FeedItemId") is not FeedEntry e) return Fail(404, "No such feed item.");
            if (!e.Bumps.Remove(Me(c))) {
                e.Bumps.Add(Me(c));
                Notify(e.Entity.Owner, Me(c), NotificationTypeEnum.FeedItemBump, e.Entity, e);
            }
            return FeedItem(e, Me(c));
        });
        app.On("POST", "/api/v1/Feed/CommentOnFeedItem", (c, b) => {
            var m = As<PostCommentModel>(b);
            var e = Feed.FirstOrDefault(x => x.Id == m?.FeedItemId && Visible(x, Me(c)));
            if (e == null || string.IsNullOrWhiteSpace(m.Text)) return Fail(404, "No such feed item.");
            e.Comments.Add((Me(c), m.Timestamp, m.Text));
            Notify(e.Entity.Owner, Me(c), NotificationTypeEnum.FeedItemComment, e.Entity, e, m.Text);
            return FeedItem(e, Me(c));
        });

        app.On("GET", "/api/v1/Notifications/GetNotifications", (c, b) => Page(c, Notes.Where(n => n.To == Me(c) && n.Cleared == null).OrderByDescending(n => n.Time).Select(Notification)));
        app.On("POST", "/api/v1/Notifications/ClearNotification", (c, b) => {
            var n = Notes.FirstOrDefault(x => x.To == Me(c) && x.Id.ToString() == Q(c, "notificationId"));
            if (n == null) return Fail(404, "No such notification.");
            n.Cleared = DateTimeOffset.UtcNow;
            return Results.Ok();
        });

        app.On("POST", "/api/v1/shares", (c, b) => {
            var m = As<PermalinkModelForCreate>(b);
            var type = m?.SharedPageType?.Type;
            var kind = KindOf(type);
            var row = kind == null ? null : Get(kind, m.SharedEntityId);
            if (row?.Owner != Me(c)) return Fail(404, "Nothing to share.");
            var s = Shares.FirstOrDefault(x => x.Entity == row && x.Link.SharedPageType.Type == type);
            if (s == null) {
                var id = Guid.NewGuid();
                var link = kind == "trips" ? new TripShareModel { LiveUrl = Url(c, $"/api/v1/shares/public/{id}/live") } : new PermalinkModel();
                (link.Id, link.SharedPageType, link.SharedEntityId, link.UserId, link.SyncId, link.IsPublic) = (id, m.SharedPageType, row.Id, Me(c), Guid.NewGuid(), true);
                link.Url = Url(c, $"/api/v1/shares/public/{id}/page");
                Shares.Add(s = new Share { Link = link, Owner = Me(c), Kind = kind, Entity = row });
            }
            return s.Link;
        });
        app.On("GET", "/api/v1/shares/public/{id}/usergear", (c, b) => {
            var s = Shares.FirstOrDefault(x => x.Link.Id.ToString() == R(c, "id") && x.Kind is "userGear" or "userRigs");
            if (s == null) return Fail(404, "No such shared gear.");
            var gearType = s.Link.SharedPageType.Type.Substring(4);
            if (s.Kind == "userGear") return new { GearType = gearType, UserGear = s.Entity.Item };
            JObject Part(string k) => Get("userGear", (long?)s.Entity.Item[k] ?? 0)?.Item;
            return new { GearType = gearType, UserRig = s.Entity.Item, UserRod = Part("UserRodId"), UserReel = Part("UserReelId"), UserLine = Part("UserLineId") };
        });
        app.On("GET", "/api/v1/shares/statistics", (c, b) => {
            var mine = Shares.Where(s => s.Owner == Me(c)).ToList();
            bool Of(Share s, string group) => group == "Gear" ? s.Kind is "userGear" or "userRigs" : s.Link.SharedPageType.Type == group;
            int Total(string group) => mine.Count(s => Of(s, group));
            Dictionary<long, int> ByBrand(string group) => mine.Where(s => Of(s, group)).SelectMany(s => BrandsOf(s).Distinct()).GroupBy(x => x).ToDictionary(g => g.Key, g => g.Count());
            return new {
                TotalCatchShares = Total("Catch"), TotalGearShares = Total("Gear"), TotalTripShares = Total("Trip"), TotalWaypointShares = Total("Waypoint"),
                CatchSharesByBrand = ByBrand("Catch"), GearSharesByBrand = ByBrand("Gear"), TripSharesByBrand = ByBrand("Trip"), WaypointSharesByBrand = ByBrand("Waypoint"),
            };
        });
        app.On("POST", "/api/v1/shares/ShareToFriends", (c, b) => {
            var m = As<ShareToFriendsModel>(b);
            var s = Shares.FirstOrDefault(x => x.Link.Id == m?.PermalinkId && x.Owner == Me(c));
            if (s == null) return Fail(404, "No such share.");
            foreach (var f in (m.Friends ?? new Guid[0]).Select(g => g.ToString()).Where(f => IsFriend(Me(c), f)))
                Notify(f, Me(c), NotificationTypeEnum.TripShared, s.Entity);
            return Results.Ok();
        });
        app.On("POST", "/api/v1/shares/ShareChallengeToFriends", (c, b) =>
            Tournament(As<ShareChallengeModel>(b)?.ChallengeId ?? 0) != null ? Results.Ok() : Fail(404, "No such challenge."));

        app.On("POST", "/api/v2/Tournaments/FriendLeaderboard", (c, b) => {
            var people = FriendsOf(Me(c)).Append(Me(c)).ToList();
            return Live("participants").Where(r => (string)r.Item["TournamentId"] == Q(c, "ChallengeId") && people.Contains(r.Owner))
                .Select(r => { var p = Participation(r); return new JalvoTro.Web.Api.Models.Tournaments.ChallengeParticipationModel { Participant = Profile(r.Owner, Me(c)), CompletionPercent = p.CompletionPercent, Completed = p.Completed, Catches = p.Catches }; }).ToArray();
        });
        app.On("POST", "/api/v1/Tournaments/FriendLeaderboard", (c, b) => {
            var m = As<JalvoTro.Web.Api.Models.Friends.FriendsLeaderboardRequestModel>(b);
            var user = string.IsNullOrEmpty(m?.UserId) ? Me(c) : m.UserId;
            var people = FriendsOf(user).Append(user).ToList();
            var joined = Live("participants").Where(r => people.Contains(r.Owner)).ToList();
            var tournaments = joined.Where(r => r.Owner == user).Select(r => (long)r.Item["TournamentId"]).Where(t => m?.TournamentId == null || t == m.TournamentId).Distinct();
            return new { Leaderboards = tournaments.Select(t => new { TournamentId = t, Entries = joined.Where(r => (long)r.Item["TournamentId"] == t).Select(r => new {
                Friend = new { Users[r.Owner].User.FirstName, Users[r.Owner].User.LastName, Handle = Users[r.Owner].User.UserHandle, Users[r.Owner].User.ProfilePhoto, Users[r.Owner].User.BackgroundPhoto, UserId = r.Owner, LiveTripUrl = LiveTrip(r.Owner) is Row l ? LinkOf(l) : null },
                Participant = r.Item, Catches = ParticipatingCatches(r),
            }) }) };
        });
        app.On("POST", "/api/v1/Tournaments/ParticipatingCatches", (c, b) => {
            var m = As<JalvoTro.Web.Api.Models.Tournaments.ParticipatingCatchesRequest>(b);
            var r = Live("participants").FirstOrDefault(x => x.Owner == m?.UserId.ToString() && (long)x.Item["TournamentId"] == m.ChallengeId);
            return r == null ? new JObject[0] : ParticipatingCatches(r);
        });
    }

    static JObject[] ParticipatingCatches(Row participant) =>
        (participant.Item["CatchWaypointIds"] as JArray ?? new JArray()).Select(id => Get("waypoints", (long)id)).Where(w => w?.Owner == participant.Owner).Select(w => w.Item).ToArray();
}
