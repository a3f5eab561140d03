using System;
using System.Linq;
using System.Reflection;
using JalvoTro.Shared;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Data;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MvvmCross;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>F. Devices and the in-trip toolkit.</summary>
    public class DeviceJobs : JobTestBase, IDisposable
    {
        public void Dispose()
        {
            if (Mvx.IoCProvider.Resolve<TripService>().TripRunning)
                Mvx.IoCProvider.Resolve<TripService>().StopTrip(null, false);
        }

        /// <summary>The device reports an event through the head's plugin, as its library's callback does.</summary>
        static void DeviceReports(string deviceEvent, object argument)
        {
            var plugin = Mvx.IoCProvider.Resolve<IDevicesPlugin>();
            var handler = (Delegate)plugin.GetType().GetField(deviceEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
            Assert.NotNull(handler);
            handler.DynamicInvoke(plugin, argument);
        }

        async Task OpenMap(bool startTrip)
        {
            await Do("location 35.05 -85.31", "set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 2", "wait 1");
            if (App.Current.ViewModel is FishModeTutorialViewModel)
                await Do("tap SkipCommand"); // the tutorial a first visit of the map shows
            if (startTrip)
                await Do("tap StartStopTripCommand", "tap SaveTripCommand");
        }

        int Row(string text)
        {
            var line = App.Screen().Split('\n').First(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        async Task OpenDevices()
        {
            await Do("tap ShowToolkitCommand", "screen");
            await Do($"tap {Row("Name=\"Devices\"")}.Command", "wait 1");
            Current<DevicesViewModel>();
        }

        [Fact]
        public async Task F1_ToolkitDuringATrip()
        {
            await SignUpNewAngler("toolkit");
            await OpenMap(startTrip: true);
            await Do("tap ShowToolkitCommand");
            var toolkit = Current<ToolkitViewModel>();
            Assert.True(toolkit.ShowStatistics);
            Assert.Equal(new[] { "Water", "Weather", "Devices" }, toolkit.ToolkitItems.Select(i => i.Name));
            await Do($"tap {Row("Name=\"Devices\"")}.Command", "wait 1");
            Assert.Equal("Devices", Current<DevicesViewModel>().Title);
            await Do("tap DevicesViewModel.CloseCommand"); // leaving the list ends pairing mode
        }

        [Fact]
        public async Task F3_RalvitorOverWifiUpToTheConnectionAttempt()
        {
            await SignUpNewAngler("ralvitor");
            await OpenMap(startTrip: false);
            await OpenDevices();
            await Do("tap ConnectRalvitorCommand");
            var adding = Current<AddRalvitorViewModel>();
            Assert.Equal("Searching...", adding.Header);

            // The harmless mistake: an address that is no IP address.
            await Do("tap ConnectByIpCommand", "answer the boat");
            Assert.Contains("Invalid IP address entered.", App.Screen());
            await Do("answer");

            await Do("tap ConnectByIpCommand", "answer 192.168.43.20");
            Assert.Equal("Connecting to device at 192.168.43.20...", adding.Body);
            Assert.False(adding.ShowConnectByIp);
            await Do("tap ButtonPressedCommand", "tap DevicesViewModel.CloseCommand");
        }

        [Fact]
        public async Task F5_HandsFreeLoggingFromTheButton()
        {
            await SignUpNewAngler("handsfree");
            await OpenMap(startTrip: true);
            var trips = Mvx.IoCProvider.Resolve<TripService>();
            var button = new Device(DeviceType.Flic2, "Bullseye", DeviceStatusMessage.StatusEnum.Connected, "D0:F0:18:00:00:02", "D0:F0:18:00:00:02", "3 V", "1", 3);
            var waypoints = Mvx.IoCProvider.Resolve<WaypointDataService>();

            DeviceReports("TrackerCast", EventArgs.Empty);
            DeviceReports("BullseyeClick", button);
            var shown = await Do("wait 2");
            var catchPin = waypoints.GetWaypointsByType(WaypointType.Catch).Payload.SingleOrDefault(w => w.TripId == trips.TripId);
            Assert.True(catchPin != null, shown);
            Assert.Equal((int)WaypointSource.Flic, catchPin.WaypointSource);
            Assert.Single(Mvx.IoCProvider.Resolve<TripDataService>().GetCastsForTrip((int)trips.TripId).Payload);

            DeviceReports("BullseyeHold", button);
            shown = await Do("wait 1");
            Assert.True(waypoints.GetWaypointsByType(WaypointType.GearChange).Payload.Any(w => w.TripId == trips.TripId), shown);
        }
    }
}
