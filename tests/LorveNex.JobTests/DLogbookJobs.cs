using System;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using MvvmCross;
using PelraRio.Common.Services.Api;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.Filters;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Common.ViewModels.Trips;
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
            await Pulse();
            Assert.NotNull(await Eventually(() => TripData.GetServerIdForTrip(trip).Payload is long id ? (object)id : null));

            await Do("tap ShareCommand");
            Current<ShareViewModel>();
            var kept = await Mvx.IoCProvider.Resolve<ApiService>().GetGloballyPublicPermalinkForTrip(TripData.GetServerIdForTrip(trip).Payload.Value);
            Assert.Equal(kept.Payload.Id.ToString(), TripData.GetTrip(trip).Payload.PermaLinkId);
            await Do("tap CloseCommand");
        }

        [Fact]
        public async Task D3_ReplayATripOnTheFullScreenMap()
        {
            await LogTrip("Replay me");
            var shown = await Do("tap ShowFullScreenMapCommand true") + await Do("wait 3");
            var replay = Current<FullScreenTripMapViewModel>();
            // The replay moved the camera along the track, then drew the whole trip again.
            Assert.Contains("35.052", shown);
            Assert.False(replay.IsReplaying);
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
