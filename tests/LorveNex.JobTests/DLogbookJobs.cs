using System;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using LorveNex.Droid.Views.Subviews.Mapping;
using MvvmCross;
using PelraRio.Common.Services.Api;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.Filters;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Common.ViewModels.Trips;
using PelraRio.Domain;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>D. Logbook and stats: trips logged on the map, then the logbook, a trip's details and the stats.</summary>
    public class LogbookJobs : TripJobTestBase
    {
        [Fact]
        public async Task D1_LogbookAndTripFilters()
        {
            await LogTrip("Shore walk", TripMode.OnFoot);
            await LogTrip("Boat run", TripMode.Motor);
            await Tab(BottomNavBarTab.Logbook);
            await Do("tap ShowTripsTabCommand");
            var trips = Current<LogbookViewModel>().TripTabViewModel;
            Assert.NotNull(await Eventually(() => trips.TripItemViewModels.Any(t => t.Name == "Boat run") && trips.TripItemViewModels.Any(t => t.Name == "Shore walk") ? trips : null));

            await Do("tap ShowFilterCommand");
            Assert.Equal(new[] { "Conventional", "Fly", "Ice", "Trolling" }, Current<FiltersViewModel>().MethodSelectionViewModel.TripMethodItemViewModels.Select(m => m.TripMethodName));
            var motor = Current<FiltersViewModel>().ModeSelectionViewModel.TripModeItemViewModels.Single(m => m.TripMode == TripMode.Motor);
            motor.FilterSelectedCommand.Execute(motor);
            await Do("tap ApplyFiltersCommand");
            Assert.Equal(TripMode.Motor, trips.FilterSelection.TripMode);
            Assert.NotNull(await Eventually(() => trips.TripItemViewModels.All(t => t.TripMode == TripMode.Motor) ? trips : null));
            Assert.Contains(trips.TripItemViewModels, t => t.Name == "Boat run");
            Assert.DoesNotContain(trips.TripItemViewModels, t => t.Name == "Shore walk");
        }

        [Fact]
        public async Task D2_TripDetailsAndShare()
        {
            var trip = await LogTrip("Share me");
            var details = Current<TripDetailsViewModel>();
            Assert.Equal("Share me", details.TripName);
            Assert.Contains(details.AllStatisticItemViewModels.OfType<DataCell>(), c => c.DescriptionLabel == "Catches" && c.DataNumberLabel == "0");
            // No gear was in use: the gear tiles hold only the add-gear tile.
            Assert.Equal("Add Gear", (await Eventually(() => details.GearItemViewModels.FirstOrDefault())).Name);
            await Pulse();
            Assert.NotNull(await Eventually(() => TripData.GetServerIdForTrip(trip).Payload is long id ? (object)id : null));

            await Do("tap ShareCommand");
            Current<ShareViewModel>();
            var kept = await Mvx.IoCProvider.Resolve<ApiService>().GetGloballyPublicPermalinkForTrip(TripData.GetServerIdForTrip(trip).Payload.Value);
            Assert.Equal(kept.Payload.Id.ToString(), TripData.GetTrip(trip).Payload.PermaLinkId);
            await Do("tap CloseCommand");
        }

        /// <summary>The map's waypoint picker (C2) offers each type once, and only types the trip's details can show.</summary>
        [Fact]
        public async Task D2_TheDetailsShowEveryWaypointTypeThePickerOffers()
        {
            await OnTheMap();
            await StartTrip("Marked spots");
            await Do("location 35.051 -85.309", "tap DropWaypointAtCurrentLocationCommand");
            var offered = Current<WaypointTypeSelectionViewModel>().WaypointItems.Select(i => i.WaypointType.Value).ToList();
            Assert.Equal(offered.Distinct(), offered);
            Assert.All(offered, t => Waypoint.WaypointIconForType(t));
            Assert.DoesNotContain(WaypointType.BlockingLure, offered);
            await Do($"tap TypeSelectedCommand #{Row("Honey Hole", await Do("screen WaypointItems"))}", "location 35.052 -85.308");
            await EndTrip();
            var details = Current<TripDetailsViewModel>();
            Assert.Contains("Honey Hole", (await Eventually(() => details.TripPhotoViewModels)).Select(p => p.Name));
            // Its tile and the add-gear tile are shown, as the head's holders build them; a tap on the tile opens the waypoint.
            await WaitFor(() => App.Screen().Contains("] Honey Hole") && App.Screen().Contains("] Add Gear"), "the tiles");
            await Do($"tap #{Row("] Honey Hole")}");
            var opened = Current<DefaultWaypointDetailsViewModel>();
            Assert.Equal("Honey Hole", await Eventually(() => opened.WaypointType));
            await Do("back");
        }

        [Fact]
        public async Task D3_ReplayATripOnTheFullScreenMap()
        {
            await LogTrip("Replay me");
            await Do("tap ShowFullScreenMapCommand false");
            var replay = Current<FullScreenTripMapViewModel>();
            var view = ((Android.App.Activity)App.Current.View).FindViewById<AnglrMapView>(LorveNex.Droid.Resource.Id.mapView);
            var camera = ((Android.Gms.Maps.MapView)view.GetChildAt(0)).Map;
            // The map tells its view of each move of its camera (the view hands on the rotation): the camera's target then is kept.
            var targets = new System.Collections.Concurrent.ConcurrentQueue<(double, double)>();
            view.MapRotated += _ => targets.Enqueue((Math.Round(camera.CameraPosition.Target.Latitude, 6), Math.Round(camera.CameraPosition.Target.Longitude, 6)));
            await Do("tap ToggleReplayCommand");
            // It stops by itself at the end. The view moved the camera along the track from the start to the end point, then fits the
            // whole trip in the map again: centred on it, zoomed out from the replay's zoom.
            Assert.NotNull(await Eventually(() => replay.IsReplaying ? null : replay));
            Assert.Contains((35.05, -85.31), targets);
            Assert.Contains((35.052, -85.308), targets);
            Assert.NotNull(await Eventually(() => targets.LastOrDefault() == (35.051, -85.309) ? targets : null));
            Assert.True(camera.CameraPosition.Zoom < GoogleMapView.DefaultZoom, $"zoom {camera.CameraPosition.Zoom}");
            await Do("tap CloseCommand");
        }

        [Fact]
        public async Task D4_MyStats()
        {
            await LogTrip("Counted");
            await Tab(BottomNavBarTab.Profile);
            await Do("tap StatsViewModel.Command");
            var stats = Current<LogbookStatisticsViewModel>();
            Assert.NotNull(await Eventually(() => stats.PublicLogbookStatisticsViewModel.Trips > 0 ? stats : null));
            Assert.Equal(TripData.GetTripCount().Payload, (int)stats.PublicLogbookStatisticsViewModel.Trips);
        }
    }
}
