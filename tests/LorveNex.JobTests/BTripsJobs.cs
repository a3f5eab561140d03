using System;
using System.Linq;
using System.Threading.Tasks;
using ApiServer;
using JalvoTro.Shared.Enums;
using MvvmCross;
using Newtonsoft.Json.Linq;
using PelraRio;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>B. Trips: each test starts on the map (tab Map) at Lake Marrow (data.json: 35.05, -85.31).</summary>
    public class TripsJobs : JobTestBase
    {
        static string _angler;

        static TripService Trips => Mvx.IoCProvider.Resolve<TripService>();

        async Task OnTheMap()
        {
            if (_angler == null || LoginManager.UserId != _angler)
            {
                await SignUpNewAngler("trips");
                _angler = LoginManager.UserId;
            }
            await Do("location 35.05 -85.31");
            await Tab(BottomNavBarTab.Map);
            Current<FishMapViewModel>();
        }

        /// <summary>Taps a bottom bar tab (the bar ignores a tap on the tab it shows as selected, so it goes by Feed then).</summary>
        protected async Task Tab(BottomNavBarTab tab)
        {
            if ((int)App.Value("BottomNavBar.SelectedTabIndex") == (int)tab)
                await Do("set BottomNavBar.SelectedTabIndex 0");
            await Do($"set BottomNavBar.SelectedTabIndex {(int)tab}");
        }

        /// <summary>Map → start-trip screen: name, Lake Marrow from the nearby waters, mode, go live or not, Start Trip.</summary>
        async Task StartTrip(string name, TripMode? mode = null, bool goLive = false)
        {
            await Do("tap StartStopTripCommand", $"set TripName {name}", $"set GoLive {(goLive ? "yes" : "no")}",
                "tap SelectBodyOfWaterCommand", "screen", "tap 1.SelectedCommand", "screen StartTrip");
            Assert.Equal("Lake Marrow", Current<StartTripViewModel>().BodyOfWaterDisplayName);
            if (mode != null)
            {
                var item = Current<StartTripViewModel>().ModeSelectionViewModel.TripModeItemViewModels.Single(m => m.TripMode == mode);
                item.FilterSelectedCommand.Execute(item);
            }
            await Do("tap SaveTripCommand");
        }

        async Task EndTrip()
        {
            await Do("tap StartStopTripCommand", "answer yes");
        }

        static async Task<T> Eventually<T>(Func<T> read, int seconds = 15) where T : class
        {
            for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; await Task.Delay(200))
                if (read() is T found) return found;
            return read();
        }

        static JObject ServerTrip(string name)
        {
            lock (Server.Gate)
                return Server.Store.TryGetValue("trips", out var rows)
                    ? rows.Where(r => r.Owner == LoginManager.UserId).Select(r => r.Item).LastOrDefault(t => (string)t["LocationName"] == name)
                    : null;
        }

        [Fact]
        public async Task B2_StartATripOnABodyOfWater()
        {
            await OnTheMap();
            await StartTrip("Opening day");
            try
            {
                Assert.True(Current<FishMapViewModel>().TripRunning);
                var stored = Mvx.IoCProvider.Resolve<TripDataService>().GetCurrentTrip().Payload;
                Assert.Equal("Opening day", stored.Name);
                Assert.Equal(1, stored.BodyOfWater.Id);

                await Mvx.IoCProvider.Resolve<HeartbeatService>().RunPulseJobs();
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
        public async Task Probe()
        {
            var log = new System.Text.StringBuilder();
            async Task R(string c) { log.AppendLine("> " + c); log.Append(await App.Execute(c)); }
            try {
            await OnTheMap();
            await StartTrip("Evening bite");
            foreach (var c in System.IO.File.ReadAllLines("/tmp/bdo/cmds.txt"))
                await R(c);
            } finally { System.IO.File.WriteAllText("/tmp/bdo/out.txt", log.ToString()); }
        }
    }
}
