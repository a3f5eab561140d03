// Stand-in for the app's backend server: what the real server takes from outside providers (species, gear
// catalogue, bodies of water, tournaments, featured products, weather, water gages, packs, app versions,
// Esri token, device types, the maker's media) is selected from data.json; also media files, feedback,
// device health and the heartbeat, whose counts and flags come from the stored data.
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.Heartbeat;
using JalvoTro.Web.Api.Models.Media;
using JalvoTro.Web.Api.Models.Water;
using JalvoTro.Web.Api.Models.Weather;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace ApiServer;

public static partial class Server {
    public static readonly Dictionary<(string Owner, string Name), byte[]> Files = new();
    static readonly List<(string User, string Text)> Feedback = new();
    static readonly List<(string User, JToken Health)> DeviceHealth = new();

    static IEnumerable<JObject> List(string name) => Data[name].Cast<JObject>();
    static IEnumerable<JObject> ChangedAfter(string name, JToken body) => List(name).Where(x => Date(x["LastUpdated"]) > (As<RequestAfterDate>(body)?.AfterDate ?? DateTimeOffset.MinValue));
    static IEnumerable<JObject> ById(string name, IEnumerable<long> ids) => List(name).Where(x => ids.Contains((long)x["Id"]));
    static long[] Ids(IEnumerable<JObject> items, string key) => items.Select(x => (long?)x[key]).Where(x => x != null).Select(x => x.Value).Distinct().ToArray();
    static long GearTypeId(string name) => (long)List("gearTypes").First(t => (string)t["Name"] == name)["Id"];

    static JObject Tournament(long id) {
        var t = List("tournaments").FirstOrDefault(x => (long)x["Id"] == id);
        if (t != null) t["Participants"] = Live("participants").Count(r => (long?)r.Item["TournamentId"] == id);
        return t;
    }

    static double Miles(JToken place, double lat, double lon) {
        double Rad(double d) => d * Math.PI / 180;
        // A nested Location is the models' Location, whose coordinates are named lat and lng.
        var (la, lo) = place["Location"] is JToken at ? (Rad((double)at["lat"]), Rad((double)at["lng"])) : (Rad((double)place["Latitude"]), Rad((double)place["Longitude"]));
        var h = Math.Pow(Math.Sin((la - Rad(lat)) / 2), 2) + Math.Cos(la) * Math.Cos(Rad(lat)) * Math.Pow(Math.Sin((lo - Rad(lon)) / 2), 2);
        return 3958.8 * 2 * Math.Asin(Math.Sqrt(h));
    }

    static IEnumerable<JObject> Near(string name, double lat, double lon, double withinMiles, string distanceKey) =>
        List(name).Select(x => { var d = (JObject)x.DeepClone(); d[distanceKey] = Math.Round(Miles(x, lat, lon), 2); return d; })
            .Where(x => (double)x[distanceKey] <= withinMiles).OrderBy(x => (double)x[distanceKey]);

    /// <summary>The weather of the station nearest the place at a time: its Hourly list spreads evenly over the hours of the day.</summary>
    static JObject Weather(double lat, double lon, DateTimeOffset time) {
        // No live weather service is asked: the station is the data.json entry nearest the point
        // by Miles, and the hour picks one entry of its Hourly list, so 8 entries at 13:00 UTC
        // give index 13 * 8 / 24 = 4, the same reading on every day.
        var station = List("weather").OrderBy(s => Miles(s, lat, lon)).First();
        var hours = (JArray)station["Hourly"];
        var point = (JObject)hours[time.UtcDateTime.Hour * hours.Count / 24].DeepClone();
        point["Time"] = time;
        return point;
    }

    static JObject Conditions(JObject point, long? tripId) {
        var bearing = (double?)point["WindBearing"];
        return new JObject {
            ["Timestamp"] = point["Time"], ["LastUpdated"] = DateTimeOffset.UtcNow, ["TripId"] = tripId, ["AirTemp"] = point["AirTemp"], ["Icon"] = point["Icon"],
            ["AirPressure"] = point["Pressure"], ["AirPressureTrend"] = point["BarometricPressureTrend"], ["Wind"] = point["WindSpeed"],
            ["WindDirection"] = bearing == null ? null : new[] { "N", "NE", "E", "SE", "S", "SW", "W", "NW" }[(int)Math.Round(bearing.Value / 45) % 8],
            ["Moon"] = point["MoonPhase"] is JToken m && m.Type != JTokenType.Null ? (int)Math.Round((double)m * 8) % 8 : (JToken)null,
        };
    }

    static object Backfill(Row trip) {
        var (start, end) = (Date(trip.Item["TripStart"]), Ended(trip) ? Date(trip.Item["TripEnd"]) : DateTimeOffset.UtcNow);
        var (lat, lon) = ((double?)trip.Item["Latitude"] ?? 0, (double?)trip.Item["Longitude"] ?? 0);
        var hours = start == DateTimeOffset.MinValue ? 0 : (int)Math.Ceiling((end - start).TotalHours);
        return Enumerable.Range(0, Math.Max(0, Math.Min(hours, 24 * 7)) + 1).Select(i => Conditions(Weather(lat, lon, start.AddHours(i)), trip.Id)).ToArray();
    }

    static JObject Site(string code) => List("usgsSites").FirstOrDefault(s => (string)s["SiteNum"] == code);

    static object Download(string owner, string name) =>
        name != null && Files.TryGetValue((owner, name), out var bytes) ? Results.File(bytes, "application/octet-stream") : Fail(404, "No such file.");

    static void MapContent(WebApplication app) {
        app.On("POST", "/api/v1/species/GetSpeciesAfterDate", (c, b) => ChangedAfter("species", b));
        app.On("POST", "/api/v1/species/GetSubSpeciesAfterDate", (c, b) => ChangedAfter("subSpecies", b));
        foreach (var (route, list) in new[] { ("Brands", "brands"), ("Colors", "colors"), ("GearFamilies", "gearFamilies"), ("GearItems", "gearItems"), ("GearTypes", "gearTypes"), ("GearCategories", "gearCategories") })
            app.On("POST", $"/api/v1/Gear/Get{route}AfterDate", (c, b) => ChangedAfter(list, b));
        // Lures that caught the most: the gear families of the user gear named on stored catches.
        app.On("POST", "/api/v1/Gear/TopPerformingLures", (c, b) => Live("waypoints").Where(IsCatch)
            .SelectMany(w => (w.Item["CurrentGear"] as JArray ?? new JArray()).Select(g => Get("userGear", (long)g["Id"])?.Item["GearFamilyId"]))
            .Where(f => f != null && List("gearFamilies").Any(x => (long)x["Id"] == (long)f && (long)x["GearTypeId"] == GearTypeId("Lure")))
            .GroupBy(f => (int)f).OrderByDescending(g => g.Count()).Select(g => g.Key).Take(20).ToArray());
        app.On("POST", "/api/v1/Tackle/GetInitialKayakData", (c, b) => {
            var families = List("gearFamilies").Where(f => (long)f["GearTypeId"] == GearTypeId("Kayak")).ToList();
            return new { GearFamilies = families, GearItems = List("gearItems").Where(i => Ids(families, "Id").Contains((long)i["GearFamilyId"])), Brands = ById("brands", Ids(families, "BrandId")) };
        });
        app.On("POST", "/api/v1/Tackle/GetInitialRodData", (c, b) => {
            var rods = List("gearFamilies").Where(f => (long)f["GearTypeId"] == GearTypeId("Rod")).ToList();
            return new { Rods = rods, Brands = ById("brands", Ids(rods, "BrandId")) };
        });
        app.On("GET", "/api/v1/Featured/Products", (c, b) => Data["featuredProducts"]);
        app.On("GET", "/api/v1/Packs/GetOwnedAndPurchasedPacksAfterDate", (c, b) =>
            QDate(c, "then") is DateTimeOffset then ? List("packs").Where(p => Date(p["LastUpdated"]) > then) : Fail(400, "then must be a date."));
        app.On("POST", "/api/v1/Tournaments/GetTournamentsAfterDate", (c, b) => ChangedAfter("tournaments", b).Select(t => Tournament((long)t["Id"])));

        app.On("POST", "/api/v1/BodyOfWater/NearLocation", (c, b) => {
            var (lat, lon) = ((double)b["Latitude"], (double)b["Longitude"]);
            return new { Location = new JObject { ["lat"] = lat, ["lng"] = lon }, BodiesOfWater = Near("bodiesOfWater", lat, lon, 50, "Distance") };
        });
        app.On("POST", "/api/v1/BodyOfWater/GetList", (c, b) => ById("bodiesOfWater", b.ToObject<long[]>()));
        app.On("GET", "/api/v3/gis/usgssites", (c, b) => double.TryParse(Q(c, "latitude"), out var lat) && double.TryParse(Q(c, "longitude"), out var lon)
            ? Near("usgsSites", lat, lon, 50, "Distance").Select(s => { s.Remove("WaterData"); return s; }) : Fail(400, "latitude and longitude are required."));
        // Readings are the WaterData stored with the site in data.json; no USGS service is
        // queried, so the values never change while the process runs.
        app.On("GET", "/api/v2/weatherconditions/CurrentWaterData", (c, b) => Site(Q(c, "usgsSiteCode"))?["WaterData"] ?? Fail(404, "No water data for this site."));
        app.On("POST", "/api/v1/weatherconditions/Forecast", (c, b) => {
            var (lat, lon, now) = ((double)b["Latitude"], (double)b["Longitude"], DateTimeOffset.UtcNow);
            var hour = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, 0, 0, TimeSpan.Zero);
            return new { Currently = Weather(lat, lon, now), Hourly = Enumerable.Range(0, 24).Select(i => Weather(lat, lon, hour.AddHours(i))) };
        });
        app.On("POST", "/api/v2/weatherconditions/CurrentWeatherConditions", (c, b) => {
            var m = As<GetCurrentConditionsForLocationRequest>(b);
            var point = Weather(m.Location.Latitude, m.Location.Longitude, DateTimeOffset.UtcNow);
            var o = Conditions(point, m.TripId);
            (o["WindBearing"], o["Moon"], o["WaterDepth"]) = (point["WindBearing"], point["MoonPhase"], m.WaterDepth);
            var water = Site(m.UsgsSiteCode)?["WaterData"]?.ToObject<UsgsWaterDataModel>();
            (o["SiteID"], o["WaterTemp"], o["WaterFlow"], o["WaterGauge"]) = (water == null ? null : m.UsgsSiteCode, m.WaterTemperature ?? water?.CurrentWaterTemp(), water?.CurrentWaterFlow(), water?.GageHeight());
            return o;
        });

        app.On("GET", "/DeviceType", (c, b) => List("deviceTypes").FirstOrDefault(d => Q(c, "macAddress")?.StartsWith((string)d["MacPrefix"], StringComparison.OrdinalIgnoreCase) == true)?["Type"]
            ?? Fail(404, "Unknown device."));
        app.On("POST", "/DeviceHealth", (c, b) => { DeviceHealth.Add((Me(c), b)); return Results.Ok(); });
        app.On("GET", "/api/v1/appversion/{platform}", (c, b) =>
            List("appVersions").FirstOrDefault(v => string.Equals((string)v["Name"], R(c, "platform"), StringComparison.OrdinalIgnoreCase)) ?? Fail(404, "AppVersion not found."));
        app.On("GET", "/api/v1/appversion/GetWhatsNew/{version}", (c, b) =>
            List("whatsNew").FirstOrDefault(v => (string)v["Version"] == R(c, "version")) ?? Fail(404, "Nothing new for this version."));
        // The token is the one stored in data.json, and no Esri token service is asked; only the
        // expiry moves, to an hour after each call.
        app.On("GET", "/api/v2/esri/token", (c, b) => new EsriTokenModel { Token = (string)Data["esriToken"], Expiration = DateTimeOffset.UtcNow + TokenLife });
        app.On("POST", "/api/v3/userfeedback", (c, b) => { Feedback.Add((Me(c), Q(c, "feedback"))); return Results.Ok(); });

        app.On("POST", "/api/v1/images/UploadUserMedia", (c, b) => {
            var m = As<UserMediaUploadModel>(b);
            if (string.IsNullOrWhiteSpace(m?.Filename) || m.FileBytesEncoded == null) return Fail(400, "A file name and its bytes are required.");
            Files[(Me(c), m.Filename)] = Convert.FromBase64String(m.FileBytesEncoded);
            return Results.Ok();
        });
        app.On("GET", "/api/v1/images/filenames", (c, b) => Files.Keys.Where(k => k.Owner == Me(c)).Select(k => k.Name).ToArray());
        app.On("GET", "/api/v1/images/DownloadUserFile", (c, b) => Download(Me(c), Q(c, "filename")));
        app.On("GET", "/api/v1/images/DownloadSharedUserFile", (c, b) => Download(Q(c, "ownerId"), Q(c, "filename")));
        app.On("GET", "/User/DownloadBackup", (c, b) => Download(Me(c), Q(c, "Name")));
        app.On("GET", "/api/v1/images/DownloadZaldevanFile", (c, b) =>
            Data["media"][$"{Q(c, "zaldevanMediaType")}/{Q(c, "filename")}"] is JToken f ? Results.File(Convert.FromBase64String((string)f), "application/octet-stream") : Fail(404, "No such file."));

        app.On("POST", "/api/v3/heartbeat", (c, b) => {
            var since = As<HeartbeatRequestModel>(b)?.AfterDate ?? DateTimeOffset.MinValue;
            var me = Me(c);
            var user = Users[me].User;
            bool Mine(string kind) => ChangedSince(c, kind, since).Any();
            bool Content(string name) => List(name).Any(x => Date(x["LastUpdated"]) > since);
            bool Posted(Func<FeedEntry, bool> f) => Feed.Any(e => e.Time > since && e.Entity.Owner != me && Visible(e, me) && f(e));
            var liveChanged = Rows("trips").Any(t => t.Changed > since && Users.ContainsKey(t.Owner) && (t.Owner == me || IsFriend(me, t.Owner) || (long?)t.Item["Permissions"] == 2));
            return new HeartbeatResponseModel {
                CacheRefreshed = DateTimeOffset.UtcNow, EsriToken = (string)Data["esriToken"], EsriTokenExpiresOn = DateTimeOffset.UtcNow + TokenLife,
                ShouldUploadDbFile = user.UploadDbRequestQueued, ShouldRequestFeedback = user.FeedbackRequested, ShouldPremiumUpsell = user.PremiumUpsellRequested,
                ShouldFetchTrips = Mine("trips"), ShouldFetchTripPath = Mine("paths"), ShouldFetchCatches = ChangedSince(c, "waypoints", since).Any(IsCatch),
                ShouldFetchWaypoints = Mine("waypoints"), ShouldFetchWeather = Mine("weather"), ShouldFetchSpecies = Content("species") || Content("subSpecies"),
                HasNotifications = Notes.Any(n => n.To == me && n.Cleared == null), LiveListChanged = liveChanged,
                TackleUpdates = new HeartbeatResponseModel.TackleUpdatesModel {
                    ShouldFetchBrands = Content("brands"), ShouldFetchColors = Content("colors"), ShouldFetchGearTypes = Content("gearTypes"), ShouldFetchGearCategories = Content("gearCategories"),
                    ShouldFetchGearItems = Content("gearItems"), ShouldFetchGearFamilies = Content("gearFamilies"), ShouldFetchUserGear = Mine("userGear") || Mine("userRigs"),
                },
                FeedUpdates = new HeartbeatResponseModel.FeedUpdatesModel {
                    ShouldRefreshLiveAnglers = liveChanged, NewFriendFeedPosts = Posted(e => IsFriend(me, e.Entity.Owner)),
                    NewAllFeedPosts = Posted(e => e.Type == JalvoTro.Shared.Enums.FeedItemTypeEnum.Trip && (long?)e.Entity.Item["Permissions"] == 2),
                },
            };
        });
    }
}
