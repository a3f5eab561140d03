// Stand-in for the app's backend server: the synced items of each user (trips, waypoints and catches,
// path points, casts, trip methods, time tracking, weather conditions, user gear and rigs, badges,
// challenge participation). A save returns the stored item with its server id; a save whose server copy
// was updated later answers 409 with that copy; AfterDate routes return what changed after the date.
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static partial class Server {
    static List<Row> Rows(string kind) => Store.TryGetValue(kind, out var rows) ? rows : Store[kind] = new List<Row>();
    static IEnumerable<Row> Live(string kind) => Rows(kind).Where(r => r.Item["Deleted"] == null || r.Item["Deleted"].Type == JTokenType.Null);
    static Row Get(string kind, long id) => Rows(kind).FirstOrDefault(r => r.Id == id);
    static bool IsCatch(Row r) => (long?)r.Item["Type"] == (long)WaypointType.Catch;
    static IEnumerable<Row> TripItems(string kind, long tripId) => Live(kind).Where(r => (long?)r.Item["TripId"] == tripId);
    static bool Ended(Row trip) => trip.Item["TripEnd"] != null && trip.Item["TripEnd"].Type != JTokenType.Null;

    /// <summary>
    /// Stores an item of the caller. An item with an id updates that item; one without is matched on its
    /// natural key (a retried create) or added. A server copy updated later than the item wins: 409 with it.
    /// </summary>
    static object Save(HttpContext c, string kind, JToken body, string idName = "Id", params string[] key) {
        var me = Me(c);
        if (body is not JObject item) return Fail(400, "A JSON object is required.");
        var id = (long?)item[idName] ?? 0;
        var row = id > 0 ? Get(kind, id) : key.Length == 0 ? null : Rows(kind).FirstOrDefault(r => r.Owner == me && key.All(k => JToken.DeepEquals(r.Item[k], item[k])));
        if (id > 0 && row?.Owner != me) return Fail(404, $"{kind} {id} not found.");
        if (row != null && Date(row.Item["LastUpdated"]) > Date(item["LastUpdated"])) return Json(row.Item, 409);
        if (row == null) Rows(kind).Add(row = new Row { Id = ++_seq, Owner = me });
        item[idName] = row.Id;
        if (kind is "trips" or "waypoints" or "userGear" or "userRigs") item["UserId"] = me;
        var wasNew = row.Item == null;
        var endedBefore = row.Item != null && Ended(row);
        row.Item = item;
        row.Changed = DateTimeOffset.UtcNow;
        if (kind == "trips" && !endedBefore && Ended(row)) Publish(FeedItemTypeEnum.Trip, row);
        if (kind == "badges" && wasNew) Publish(FeedItemTypeEnum.BadgeEarned, row);
        return kind == "trips" ? Trip(row) : item;
    }

    static JObject Trip(Row row) {
        row.Item["CatchCount"] = TripItems("waypoints", row.Id).Count(IsCatch);
        row.Item["CastCount"] = TripItems("casts", row.Id).Count();
        return row.Item;
    }

    static IEnumerable<Row> ChangedSince(HttpContext c, string kind, DateTimeOffset after) =>
        Rows(kind).Where(r => r.Owner == Me(c) && r.Changed > after).OrderBy(r => r.Id);

    static object After(HttpContext c, string kind, JToken body, Func<Row, bool> filter = null) {
        var m = As<RequestAfterDate>(body) ?? new RequestAfterDate();
        var rows = ChangedSince(c, kind, m.AfterDate).Where(filter ?? (r => true)).Skip(m.Skip ?? 0).Take(m.Take ?? int.MaxValue);
        return rows.Select(r => kind == "trips" ? Trip(r) : r.Item).ToArray();
    }

    static object LegacyAfter(HttpContext c, string kind) =>
        QDate(c, "then") is DateTimeOffset then ? ChangedSince(c, kind, then).Select(r => kind == "trips" ? Trip(r) : r.Item).ToArray() : Fail(400, "then must be a date.");

    /// <summary>A path point is created from TripPathModelForCreate and answered as TripPathModel.</summary>
    static object SavePathPoint(HttpContext c, JToken body) {
        if (body is JObject o) { o["TripPathId"] = o["Id"]; o.Remove("Id"); }
        var saved = Save(c, "paths", body, "TripPathId", "TripId", "Timestamp");
        if (saved is JObject p) p["CompletePath"] = Get("trips", (long?)p["TripId"] ?? 0) is Row t && Ended(t);
        return saved;
    }

    static void MapSync(WebApplication app) {
        app.On("POST", "/api/v1/trips", (c, b) => Save(c, "trips", b, "TripId", "TripStart"));
        app.On("PATCH", "/api/v1/trips/{id}", (c, b) => {
            var row = Get("trips", long.Parse(R(c, "id")));
            if (row?.Owner != Me(c) || b is not JObject patch) return Fail(404, "Trip not found.");
            var merged = (JObject)row.Item.DeepClone();
            merged.Merge(patch, new JsonMergeSettings { MergeNullValueHandling = MergeNullValueHandling.Merge });
            return Save(c, "trips", merged, "TripId");
        });
        app.On("GET", "/api/v1/trips", (c, b) => Live("trips").Where(r => r.Owner == Me(c)).Select(Trip).ToList());
        app.On("GET", "/api/v1/trips/AfterDate", (c, b) => LegacyAfter(c, "trips"));
        app.On("GET", "/api/v1/trips/{id}/conditions", (c, b) => TripItems("weather", long.Parse(R(c, "id"))).Select(r => r.Item).ToArray());
        app.On("GET", "/api/v1/trips/{id}/backfilledconditions", (c, b) => Get("trips", long.Parse(R(c, "id"))) is Row t ? Backfill(t) : Fail(404, "Trip not found."));

        app.On("POST", "/api/v3/waypoints/SaveWaypoint", (c, b) => Save(c, "waypoints", b, "Id", "Timestamp", "Type"));
        app.On("PUT", "/api/v3/waypoints/UpdateWaypoint", (c, b) => (long?)b?["Id"] > 0 ? Save(c, "waypoints", b) : Fail(400, "Id is required."));
        app.On("GET", "/api/v3/waypoints/GetAfterDate", (c, b) => LegacyAfter(c, "waypoints"));

        app.On("POST", "/api/v1/trippaths", SavePathPoint);
        app.On("POST", "/api/v1/trippaths/AfterDate", (c, b) => After(c, "paths", b));
        app.On("POST", "/api/v1/trippaths/AfterDate/ActiveTrip", (c, b) => After(c, "paths", b, r => Get("trips", (long)r.Item["TripId"]) is Row t && !Ended(t)));
        app.On("POST", "/api/v1/trippaths/AfterDate/CompletedTrip", (c, b) => After(c, "paths", b, r => Get("trips", (long)r.Item["TripId"]) is Row t && Ended(t)));
        app.On("POST", "/api/v1/casts", (c, b) => Save(c, "casts", b, "Id", "TripId", "Timestamp"));
        app.On("POST", "/api/v1/tripMethods", (c, b) => Save(c, "tripMethods", b, "Id", "TripId", "MethodId"));
        app.On("POST", "/api/v2/TripTimeTrack/SaveTripTimeTrack", (c, b) => Save(c, "timeTracks", b, "Id", "TripId", "EventTime", "EventType"));

        app.On("POST", "/api/v2/weatherconditions/InsertWeatherCondition", (c, b) => Save(c, "weather", b, "Id", "TripId", "Timestamp"));
        app.On("POST", "/api/v2/weatherconditions/GetWeatherConditionsAfterDate", (c, b) => After(c, "weather", b));

        app.On("POST", "/api/v1/UserGear/SaveUserGear", (c, b) => Save(c, "userGear", b));
        app.On("POST", "/api/v1/UserGear/SaveUserRig", (c, b) => Save(c, "userRigs", b));
        app.On("POST", "/api/v1/UserGear/GetUserGearAfterDate", (c, b) => After(c, "userGear", b));
        app.On("POST", "/api/v1/UserGear/GetUserRigsAfterDate", (c, b) => After(c, "userRigs", b));
        app.On("POST", "/api/v1/userbadges/SaveUserBadge", (c, b) => Save(c, "badges", b, "Id", "Type", "BrandId", "Level"));
        app.On("POST", "/api/v1/userbadges/GetUserBadgesAfterDate", (c, b) => After(c, "badges", b));
        app.On("POST", "/api/v1/Tournaments/SaveParticipation", (c, b) => Save(c, "participants", b, "Id", "TournamentId"));
        app.On("POST", "/api/v1/Tournaments/GetMyParticipationAfterDate", (c, b) => After(c, "participants", b));
    }
}
