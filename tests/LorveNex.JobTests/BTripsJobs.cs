using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ApiServer;
using JalvoTro.Shared.Enums;
using LorveNex.Droid.Mapping.GMaps;
using MvvmCross;
using MvvmCross.Plugin.Location;
using Newtonsoft.Json.Linq;
using PelraRio;
using PelraRio.Common.Services.Api;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.AnglrVision;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Trips;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>Steps the trip, logbook and sync jobs share: an angler per class, the tabs, starting and ending a trip at Lake Marrow.</summary>
    public abstract class TripJobTestBase : JobTestBase
    {
        /// <summary>Lake Marrow in the server's data.json.</summary>
        protected const string AtLakeMarrow = "location 35.05 -85.31";

        static readonly Dictionary<Type, string> Anglers = new Dictionary<Type, string>();

        protected static TripService Trips => Mvx.IoCProvider.Resolve<TripService>();
        protected static TripDataService TripData => Mvx.IoCProvider.Resolve<TripDataService>();

        /// <summary>Signs up this class's angler the first time (and again if another signed in since).</summary>
        protected async Task SignedIn()
        {
            if (!Anglers.TryGetValue(GetType(), out var angler) || LoginManager.UserId != angler)
            {
                await SignUpNewAngler(GetType().Name.Replace("Jobs", string.Empty).ToLowerInvariant());
                Anglers[GetType()] = LoginManager.UserId;
            }
        }

        /// <summary>Taps a bottom bar tab (the bar ignores a tap on the tab it shows as selected, so then it goes by Feed).</summary>
        protected async Task Tab(BottomNavBarTab tab)
        {
            // From a screen over the tabs (left by a job that failed), back to them.
            await CloseBadge(0);
            for (var i = 0; i < 4 && !App.Visible.Any(v => v.ViewModel is BottomNavBarViewModel); i++)
                await Do("back");
            if ((int)App.Value("BottomNavBar.SelectedTabIndex") == (int)tab)
                await Do("set BottomNavBar.SelectedTabIndex 0");
            await Do($"set BottomNavBar.SelectedTabIndex {(int)tab}");
        }

        protected async Task OnTheMap()
        {
            await SignedIn();
            await Do(AtLakeMarrow);
            await Tab(BottomNavBarTab.Map);
            // The device reports its position again once the map is up, as a moving phone would.
            await Do(AtLakeMarrow);
            Current<FishMapViewModel>();
        }

        /// <summary>Map → start-trip screen: name, Lake Marrow from the nearby waters, mode, method, go live or not, Start Trip.</summary>
        protected async Task StartTrip(string name, TripMode? mode = null, bool goLive = false, string method = null)
        {
            await Do("tap StartStopTripCommand", $"set TripName {name}", $"set GoLive {(goLive ? "yes" : "no")}",
                "tap SelectBodyOfWaterCommand", "screen", "tap 1.SelectedCommand");
            Assert.Equal("Lake Marrow", Current<StartTripViewModel>().BodyOfWaterDisplayName);
            if (mode != null)
            {
                var item = Current<StartTripViewModel>().ModeSelectionViewModel.TripModeItemViewModels.Single(m => m.TripMode == mode);
                item.FilterSelectedCommand.Execute(item);
            }
            if (method != null)
            {
                var item = Current<StartTripViewModel>().MethodSelectionViewModel.TripMethodItemViewModels.Single(m => m.TripMethodName == method);
                item.FilterSelectedCommand.Execute(item);
            }
            await Do("tap SaveTripCommand");
            Assert.True(Trips.TripRunning);
        }

        /// <summary>Map → stop, confirm (the map view draws no snapshot: the trip ends without one). Lands on the trip's details.</summary>
        protected async Task EndTrip()
        {
            await Do("tap StartStopTripCommand", "answer yes");
            await WaitFor(() => !Trips.TripRunning, "the trip's end"); // after the map view's snapshot is waited for
            await CloseBadge(); // the badge a first trip earns
        }

        /// <summary>A trip from start to end on the map, shown afterwards in its details.</summary>
        protected async Task<int> LogTrip(string name, TripMode? mode = null)
        {
            await OnTheMap();
            await StartTrip(name, mode);
            await Do("location 35.052 -85.308");
            var trip = Trips.TripId.Value;
            await EndTrip();
            return trip;
        }

        /// <summary>A sync pulse, as the heartbeat timer runs it.</summary>
        protected static Task Pulse() => Mvx.IoCProvider.Resolve<HeartbeatService>().RunPulseJobs();

        protected static async Task<T> Eventually<T>(Func<T> read, int seconds = 15) where T : class
        {
            for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; await Task.Delay(200))
                if (read() is T found)
                    return found;
            return read();
        }

        /// <summary>This angler's trip of that name as the server keeps it.</summary>
        protected static JObject ServerTrip(string name)
        {
            lock (Server.Gate)
                return Server.Store.TryGetValue("trips", out var rows)
                    ? rows.Where(r => r.Owner == LoginManager.UserId).Select(r => r.Item).LastOrDefault(t => (string)t["LocationName"] == name)
                    : null;
        }
    }

    /// <summary>B. Trips: each job starts on the map (tab Map) at Lake Marrow.</summary>
    public class TripsJobs : TripJobTestBase
    {
        [Fact]
        public async Task B1_MapWithMyPositionTrackAndWaypoints()
        {
            await OnTheMap();
            Assert.Equal(35.05, Current<FishMapViewModel>().PositionObserved.Coordinates.Latitude);
            await StartTrip("Track check");
            try
            {
                await Do("location 35.06 -85.30");
                var map = Current<FishMapViewModel>();
                Assert.Equal(-85.30, map.PositionObserved.Coordinates.Longitude);
                Assert.Equal(new[] { 35.05m, 35.06m }, map.TripPath.Select(p => p.Latitude));
                // What the map draws: the track and the trip's start waypoint, framed together.
                // Read from this thread while the map may be redrawing its waypoint layer: a torn read is read again.
                var drawn = await Eventually(() => { try { return ((GMapsServiceDroid)Mvx.IoCProvider.Resolve<IGMapsService>()).GetRectForTrip(); } catch (NullReferenceException) { return null; } });
                Assert.True(drawn.SouthLat <= 35.05 && drawn.NorthLat >= 35.06, $"{drawn.SouthLat}..{drawn.NorthLat}");
            }
            finally
            {
                await EndTrip();
            }
        }

        [Fact]
        public async Task B2_StartATripOnABodyOfWater()
        {
            await OnTheMap();
            await StartTrip("Opening day", TripMode.OnFoot, method: "Fly");
            try
            {
                Assert.True(Current<FishMapViewModel>().TripRunning);
                await Do("location 35.051 -85.309"); // the trip is saved again as it moves, with its method
                var stored = TripData.GetCurrentTrip().Payload;
                Assert.Equal("Opening day", stored.Name);
                Assert.Equal(2, stored.TripMethods.Single().Id);
                Assert.Equal(1, stored.BodyOfWater.Id);
                Assert.Equal(TripMode.OnFoot, stored.TripMode);

                await Pulse();
                var onServer = await Eventually(() => ServerTrip("Opening day"));
                Assert.NotNull(onServer);
                Assert.Equal(1, (long?)onServer["BodyOfWaterId"]);
                Assert.Null((DateTimeOffset?)onServer["TripEnd"]);
            }
            finally
            {
                await EndTrip();
            }
        }

        [Fact]
        public async Task B2_APaddleTripWithoutAKayakIsHeldBack()
        {
            await OnTheMap();
            await Do("tap StartStopTripCommand", "set TripName No kayak");
            var item = Current<StartTripViewModel>().ModeSelectionViewModel.TripModeItemViewModels.Single(m => m.TripMode == TripMode.Paddle);
            item.FilterSelectedCommand.Execute(item);
            await WaitFor<PelraRio.Common.ViewModels.Gear.Vessels.Kayaks.KayakViewModel>();
            await Do("tap KayakViewModel.DoneCommand");
            var shown = await Do("tap SaveTripCommand");
            Assert.Contains("You selected a Paddle trip but haven't selected a Kayak!", shown);
            await Do("answer Back");
            Assert.False(Trips.TripRunning);
            Assert.True(Current<StartTripViewModel>().StartTripButtonEnabled);
            await Do("tap CloseCommand");
        }

        [Fact]
        public async Task B3_GoLiveAndShareALiveTrip()
        {
            await OnTheMap();
            await StartTrip("Live from the lake");
            try
            {
                var trip = Trips.TripId.Value;
                await Pulse();
                await Eventually(() => TripData.GetServerIdForTrip(trip).Payload is long id ? (object)id : null);
                await Do("tap LiveStatusTappedCommand");
                var goLive = Current<GoLiveIntroViewModel>();
                await Do("tap ButtonCommand");
                Assert.Equal(GoLiveState.Live, goLive.State);
                Assert.True(Trips.TripIsLive);
                await Do("tap ButtonCommand");
                // The map opens the share screen half a second after the go-live screen has closed.
                Assert.NotNull(await Eventually(() => App.Visible.FirstOrDefault(v => v.ViewModel is ShareViewModel)));
                await WaitFor(() => App.Current?.ViewModel is ShareViewModel, "the share screen in front");
                await Do("tap CloseCommand");
                // The trip keeps the permalink the server issued, and the server keeps it for the trip.
                var kept = await Mvx.IoCProvider.Resolve<ApiService>().GetGloballyPublicPermalinkForTrip(TripData.GetServerIdForTrip(trip).Payload.Value);
                Assert.Equal(kept.Payload.Id.ToString(), Trips.Trip.PermaLinkId);
            }
            finally
            {
                await EndTrip();
            }
        }

        [Fact]
        public async Task B4_EndATrip()
        {
            await OnTheMap();
            await StartTrip("Evening bite");
            await Do("location 35.052 -85.308");
            var trip = Trips.TripId.Value;
            var shown = await Do("tap StartStopTripCommand");
            Assert.Contains("Are you sure you want to end the current trip?", shown);
            await Do("answer yes");
            await CloseBadge();

            Assert.False(Trips.TripRunning);
            var details = Current<TripDetailsViewModel>();
            Assert.Equal("Evening bite", details.TripName);
            var stored = TripData.GetTrip(trip).Payload;
            Assert.NotNull(stored.TripEnd);
            var logbook = Current<LogbookViewModel>();
            await Eventually(() => TripData.GetTrips(10, 0).Payload.FirstOrDefault(t => t.Name == "Evening bite"));
            await Do("back");
            await Do("tap ShowTripsTabCommand");
            var listed = await Eventually(() => logbook.TripTabViewModel.TripItemViewModels.FirstOrDefault(t => t.Name == "Evening bite"));
            Assert.NotNull(listed);
        }

        [Fact]
        public async Task B5_EditOrDeleteAPastTrip()
        {
            var trip = await LogTrip("Before the edit");
            await Do("tap OptionsCommand");
            Assert.True(Current<StartTripViewModel>().IsEditTrip);
            await Do("set TripName After the edit", "tap SaveTripCommand");
            Assert.Equal("After the edit", Current<TripDetailsViewModel>().TripName);
            Assert.Equal("After the edit", TripData.GetTrip(trip).Payload.Name);

            await Do("tap OptionsCommand", "tap DeleteTripCommand");
            await Do("answer Delete");
            Current<LogbookViewModel>();
            Assert.DoesNotContain(TripData.GetTrips(100, 0).Payload, t => t.Id == trip);
        }

        [Fact]
        public async Task B6_RebuildPastTripsFromPhotos()
        {
            await SignedIn();
            await Tab(BottomNavBarTab.Logbook);
            var before = TripData.GetTripCount().Payload;
            // The phone's gallery: fish photos of two days where they were taken (one held sideways), and a dog's photo.
            await Do($"gallery {TestPhotos.Write("trout", 64, 48, 1, new DateTime(2024, 5, 4, 7, 30, 0), new[] { 35.05, -85.31 })} Fish Trout",
                $"gallery {TestPhotos.Write("bass", 64, 48, 6, new DateTime(2024, 6, 1, 8, 0, 0), new[] { 35.2, -85.31 })} Fish",
                $"gallery {TestPhotos.Write("dog", 64, 48, 1, new DateTime(2024, 5, 4, 9, 0, 0), new[] { 35.06, -85.31 })} Dog");
            // The photos' copies can't be stored (a file stands where the temp folder goes): the scan ends saying it found none.
            var temp = FileManager.GetTempDataPath();
            Directory.Delete(temp, true);
            File.WriteAllText(temp, string.Empty);
            try
            {
                await Do("tap LogbookViewModel.BackTrackCommand", "tap GetStartedCommand");
                await WaitFor(() => App.Screen().Contains("\"Hmm...\""), "the message that no photos were found");
                await Do("answer OK");
            }
            finally
            {
                File.Delete(temp);
            }
            await Do("tap LogbookViewModel.BackTrackCommand", "tap GetStartedCommand");
            await WaitFor<AnglrVisionDetectedTripsViewModel>();
            Assert.Equal(2, Current<AnglrVisionDetectedTripsViewModel>().TripItemViewModels.Count);
            await Do("tap SaveTripsCommand", "answer OK");

            Assert.Equal(before + 2, TripData.GetTripCount().Payload);
            // Each fish photo's day is a trip where the photo was taken, with the photo's catch.
            var saved = TripData.GetTrips(100, 0).Payload.Where(t => t.TripStart.Year == 2024).Select(t => TripData.GetTrip(t.Id.Value).Payload).OrderBy(t => t.TripStart).ToList();
            Assert.Equal(new[] { (new DateTime(2024, 5, 4), 35.05m), (new DateTime(2024, 6, 1), 35.2m) },
                saved.Select(t => (t.TripStart.Date, Math.Round(t.Latitude.Value, 2))));
            Assert.All(saved, t => Assert.Single(Mvx.IoCProvider.Resolve<ICatchDataService>().GetCatches(t.Id.Value).Payload));
            await Tab(BottomNavBarTab.Logbook);
            await Do("tap ShowTripsTabCommand");
            var listed = Current<LogbookViewModel>().TripTabViewModel.TripItemViewModels.Select(t => t.Name).ToList();
            Assert.Contains("May 4, 2024", listed);
            Assert.Contains("June 1, 2024", listed);
        }
    }
}
