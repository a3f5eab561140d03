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
using IO.Telrivo.Poiclib;
using Java.Interop;
using LorveNex.Droid.Bluetooth;
using MvvmCross;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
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
            // The buttons a test paired are gone with it (the library knows none), so the next angler's list starts empty.
            Paired.Clear();
            JavaSide.Answer(FlicManager.Manager, "getKnownButtons", Paired);
        }

        /// <summary>
        /// The button library's part once a held button has paired: it lists the button among its
        /// known ones and calls the callback the app's scan wizard was started with.
        /// </summary>
        static void ButtonPairs(string address)
        {
            var button = JavaSide.New<FlicButton>();
            JavaSide.Answer(button, "getBdAddr", address);
            JavaSide.Answer(button, "getName", "F023" + address.Replace(":", "").Substring(6));
            JavaSide.Answer(button, "getConnectionState", FlicButton.StateConnected);
            Paired.Add(button);
            JavaSide.Answer(FlicManager.Manager, "getKnownButtons", Paired);
            var callback = (FlicScanWizard.Callback)typeof(BullseyeDroid).GetField("_scanWizard", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(BullseyeDroid.Instance);
            callback.OnCompleted(FlicManager.Manager.ScanWizard, button);
        }

        static readonly System.Collections.Generic.List<FlicButton> Paired = new System.Collections.Generic.List<FlicButton>();

        async Task OpenMap(bool startTrip)
        {
            await Do("location 35.05 -85.31", "set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 2", "wait 1");
            if (App.Current.ViewModel is FishModeTutorialViewModel)
                await Do("tap SkipCommand"); // the tutorial a first visit of the map shows
            if (startTrip)
                await Do("tap StartStopTripCommand", "tap SaveTripCommand");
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
        public async Task F2_PairAButton()
        {
            await SignUpNewAngler("pairing");
            await OpenMap(startTrip: false);
            await OpenDevices();
            await Do("tap ConnectBullseyeCommand");
            var adding = Current<AddFlicViewModel>();
            Assert.Equal("Searching...", adding.Header);

            ButtonPairs("D0:F0:18:00:10:01");
            await Do("wait 1");
            Assert.Equal("Connected!", adding.Header);
            Assert.Equal("Your Bullseye is now paired.\nNow learn how to gain insight on the water.", Current<BullseyePairedViewModel>().DetailsText);
            await Do("tap CloseCommand", "tap ButtonPressedCommand", "wait 1");
            var listed = Current<DevicesViewModel>().Devices.Single(d => d.Device.MacAddress == "D0:F0:18:00:10:01").Device;
            Assert.Equal(ConnectedDeviceTypeEnum.Bullseye, listed.ConnectedDeviceType);
            await Do("tap DevicesViewModel.CloseCommand");
        }

        [Fact]
        public async Task F4_ManageAPairedButton()
        {
            const string address = "D0:F0:18:00:10:02";
            await SignUpNewAngler("buttonowner");
            await OpenMap(startTrip: false);
            await OpenDevices();
            await Do("tap ConnectBullseyeCommand");
            ButtonPairs(address);
            await Do("wait 1");
            if (App.Current.ViewModel is BullseyePairedViewModel)
                await Do("tap CloseCommand"); // the page a first button shows
            await Do("tap ButtonPressedCommand", "wait 1");
            var row = Current<DevicesViewModel>().Devices.ToList().FindIndex(d => d.Device.MacAddress == address) + 1;
            await Do("screen Devices", $"tap ShowDeviceDetailsCommand #{row}");
            var details = Current<BullseyeDetailsViewModel>();

            await Do("screen DeviceDetails", "tap ItemSelectedCommand #2", "answer Skiff Button"); // the Name row
            Assert.Equal("Skiff Button", details.DeviceDetails.Single(r => r.FieldName == "Name").FieldValue);
            var gear = Mvx.IoCProvider.Resolve<UserGearRepository>().GetByDeviceId(address).Payload;
            Assert.Equal("Skiff Button", Mvx.IoCProvider.Resolve<UserConnectedTechDataService>().Get((int)gear.Id).Payload.CustomModel);

            await Do("tap ForgetDevice");
            Current<DevicesViewModel>();
            await Do("tap DevicesViewModel.CloseCommand");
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
