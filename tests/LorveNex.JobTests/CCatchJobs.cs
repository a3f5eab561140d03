using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalvoTro.Shared;
using MvvmCross;
using MvvmCross.Plugin.Location;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>C. Catches and waypoints, logged on the map during a running trip.</summary>
    public class CatchJobs : JobTestBase, IDisposable
    {
        /// <summary>The next test signs out, which the app refuses while a trip runs.</summary>
        public void Dispose()
        {
            if (Mvx.IoCProvider.Resolve<TripService>().TripRunning)
                Mvx.IoCProvider.Resolve<TripService>().StopTrip(null, false);
        }

        /// <summary>On the Map tab with a position, starts a trip as B2 does (Start Trip, then Start Trip on its screen).</summary>
        async Task StartTrip()
        {
            await Do("location 35.05 -85.31", "set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 2", "wait 1");
            if (App.Current.ViewModel is FishModeTutorialViewModel)
                await Do("tap SkipCommand"); // the tutorial a first visit of the map shows
            await Do("tap StartStopTripCommand", "tap SaveTripCommand");
            Assert.True(Current<FishMapViewModel>().TripRunning);
        }

        /// <summary>The number the screen gives the row whose text contains the given words.</summary>
        int Row(string text)
        {
            var line = App.Screen().Split('\n').First(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        static int TripId => (int)Mvx.IoCProvider.Resolve<TripService>().TripId;

        static PelraRio.Domain.Waypoint[] TripWaypoints(WaypointType type)
            => Mvx.IoCProvider.Resolve<WaypointDataService>().GetWaypointsByType(type).Payload.Where(w => w.TripId == TripId).ToArray();

        [Fact]
        public async Task C1_LogACatchDuringATrip()
        {
            await SignUpNewAngler("catcher");
            await StartTrip();
            await Do("tap ShowCatchFishCommand");
            await Do($"tap {Row("Species:")}.SelectItemCommand");
            var trout = Mvx.IoCProvider.Resolve<ISpeciesDataService>().GetAllSubSpecies().Payload.First(s => s.Name == "Rainbow Trout");
            Current<SelectSpeciesViewModel>().ToggleSelectedSpecies(trout); // the row tapped in the species list
            await Do("tap DoneCommand");
            await Do($"tap {Row("Weight:")}.SelectItemCommand", "answer 5.75", "tap SaveCatchCommand");
            await CloseBadge();

            Assert.IsType<FishMapViewModel>(App.Current.ViewModel);
            var caught = Assert.Single(Mvx.IoCProvider.Resolve<ICatchDataService>().GetCatches(TripId).Payload);
            Assert.Equal(trout.Id, caught.SubSpeciesId);
            Assert.Equal(5.75m, decimal.Parse(caught.Weight, System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public async Task C2_DropAWaypoint()
        {
            await SignUpNewAngler("dropper");
            await StartTrip();
            await Do("location 35.06 -85.32", "tap DropWaypointAtCurrentLocationCommand");
            Assert.DoesNotContain(Current<WaypointTypeSelectionViewModel>().WaypointItems, i => i.WaypointType == WaypointType.Catch);
            await Do($"tap TypeSelectedCommand #{Row("Access Point")}");

            var waypoint = Assert.Single(TripWaypoints(WaypointType.AccessPoint));
            Assert.Equal(35.06m, waypoint.Latitude);
            Assert.Equal(-85.32m, waypoint.Longitude);
        }

        [Fact]
        public async Task C4_EditACatchFromTheMapAndRefuseBadCoordinates()
        {
            await SignUpNewAngler("editor");
            await StartTrip();
            await Do("tap ShowCatchFishCommand", "tap SaveCatchCommand");
            await CloseBadge();
            var waypoint = Assert.Single(TripWaypoints(WaypointType.Catch));
            // The map renderer reports a tap on the catch's marker.
            Current<FishMapViewModel>().WaypointDetailsCommand.Execute(new WaypointDetailsCommandParameter(waypoint.Id.Value, WaypointType.Catch,
                new MvxGeoLocation { Coordinates = new MvxCoordinates { Latitude = 35.05, Longitude = -85.31 } }));
            await Do("wait 1");
            Current<CatchDetailsViewModel>();

            // The harmless mistake: coordinates that are no "lat, long" are refused with a message.
            await Do("tap EditWaypointCommand", "answer 2", "answer somewhere on the lake");
            Assert.Contains("Please enter coordinates in the format", App.Screen());
            await Do("answer");

            await Do("tap EditWaypointCommand", "answer 2", "answer 35.2, -85.4");
            var moved = Mvx.IoCProvider.Resolve<WaypointDataService>().GetWaypoint(waypoint.Id.Value).Payload;
            Assert.Equal((35.2m, -85.4m), (moved.Latitude, moved.Longitude));
        }

        [Fact]
        public async Task C6_ChooseWhichOldWaypointsTheMapShows()
        {
            await SignUpNewAngler("history");
            await StartTrip();
            Assert.True(Current<FishMapViewModel>().ShowHistoricalWaypoints);
            await Do("tap MapStyleCommand", "wait 1");
            var layers = Current<MapLayersViewModel>();
            await layers.MapLayerSelectedCommand.ExecuteAsync(layers.MapLayersItems.First(i => i.MapLayer == PelraRio.Common.Models.Enums.MapLayer.Historical));
            await Do("wait 1");

            var selector = Current<HistoricWaypointSelectorViewModel>();
            Assert.True(selector.WaypointItems.First(i => i.WaypointType == WaypointType.Catch).WaypointOn);
            await Do("screen");
            await Do($"tap WaypointItemToggledCommand #{Row("Toggle All")}", "tap HistoricWaypointSelectorViewModel.CloseCommand", "wait 1");
            Assert.All(selector.WaypointItems, i => Assert.False(i.WaypointOn));
            Assert.False(Current<FishMapViewModel>().ShowHistoricalWaypoints);
        }
    }
}
