/*
 * Drives the app through its device jobs: the in-trip toolkit, pairing, renaming and forgetting a
 * button, connecting a Ralvitor by IP address, connecting a tracker and updating its firmware, and
 * hands-free logging from both devices. Each test signs up a fresh angler and opens the map,
 * starting a trip when the job needs one. It then issues scripted steps through Do and reads the
 * current view models through Current. The private helpers chain together: OpenDevices reaches the
 * Devices list, PairButton and ConnectTracker end back on it, and OpenDeviceDetails and
 * ForgetButton expect it to be the current page. Dispose stops any trip still running, so no test
 * inherits one.
 */
using System;
using System.Linq;
using JalvoTro.Shared;
using PelraRio;
using PelraRio.Common.Models.Messages;
using PelraRio.Domain;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Data;
using System.Threading.Tasks;
using MvvmCross;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>F. Devices and the in-trip toolkit.</summary>
    public class DeviceJobs : TripJobTestBase, IDisposable
    {
        public void Dispose()
        {
            // A test that fails partway through a trip leaves that trip running, so it is stopped
            // here before the next test signs up.
            if (Trips.TripRunning)
                Trips.StopTrip(null, false);
        }

        /// <summary>
        /// Opens the map tab at fixed coordinates. With startTrip, it starts a trip and saves it in
        /// the same step list, so the caller resumes on the map with a trip under way.
        /// </summary>
        async Task OpenMap(bool startTrip)
        {
            await OpenMapTab("35.05 -85.31");
            if (startTrip)
                await Do("tap StartStopTripCommand", "tap SaveTripCommand");
        }

        /// <summary>
        /// Reaches the Devices list from the map through the toolkit, then waits for
        /// DevicesViewModel so callers can read it with Current straight away.
        /// </summary>
        async Task OpenDevices()
        {
            await Do("tap ShowToolkitCommand", "screen");
            // Row builds a selector for the toolkit row whose Name is Devices, and .Command taps
            // that row's own command.
            await Do($"tap {Row("Name=\"Devices\"")}.Command");
            await WaitFor<DevicesViewModel>();
        }

        [Fact]
        public async Task F1_ToolkitDuringATrip()
        {
            await SignUpNewAngler("toolkit");
            await OpenMap(startTrip: true);
            await Do("tap ShowToolkitCommand");
            var toolkit = Current<ToolkitViewModel>();
            Assert.True(toolkit.ShowStatistics);
            // The sequence comparison also checks order, so the same three names in another order
            // fail.
            Assert.Equal(new[] { "Water", "Weather", "Devices" }, toolkit.ToolkitItems.Select(i => i.Name));
            await Do($"tap {Row("Name=\"Devices\"")}.Command");
            await WaitFor<DevicesViewModel>();
            Assert.Equal("Devices", Current<DevicesViewModel>().Title);
            await Do("tap DevicesViewModel.CloseCommand"); // leaving the list ends pairing mode
        }

        /// <summary>Devices → Connect Bullseye, the angler holds the button (the scan finds it), through its pages back to Devices.</summary>
        async Task PairButton(string address)
        {
            await OpenDevices();
            await Do("tap ConnectBullseyeCommand", $"button pair {address}");
            // The paired page shows only for some buttons, so it is closed only when it is
            // current, and the flow goes on the same way in either case.
            if (App.Current.ViewModel is BullseyePairedViewModel)
                await Do("tap CloseCommand"); // the page a first button shows
            await Do("tap ButtonPressedCommand");
            // Listed is read twice so the lambda yields the device only once it carries a
            // ConnectedDeviceType, and null before that.
            Assert.NotNull(await Eventually(() => Listed(address)?.ConnectedDeviceType != null ? Listed(address) : null)); // once the app has made its gear
        }

        /// <summary>
        /// Matches on MacAddress among the devices of the current DevicesViewModel and gives null
        /// when none matches, so ForgetButton can use it to see the device leave the list.
        /// </summary>
        IDevice Listed(string address) => Current<DevicesViewModel>().Devices.FirstOrDefault(d => d.Device.MacAddress == address)?.Device;

        /// <summary>From Devices: the details of the device listed with the address.</summary>
        async Task OpenDeviceDetails(string address)
        {
            // FindIndex counts from zero and the tap step numbers rows from one, so the third
            // device becomes #3. An address that is not listed gives -1 + 1, which is row #0.
            var row = Current<DevicesViewModel>().Devices.ToList().FindIndex(d => d.Device.MacAddress == address) + 1;
            await Do("screen Devices", $"tap ShowDeviceDetailsCommand #{row}");
        }

        /// <summary>From Devices: the button's details, Forget; it is gone from the list.</summary>
        async Task ForgetButton(string address)
        {
            await OpenDeviceDetails(address);
            await Do("tap ForgetDevice");
            // The assertion waits through Eventually for the address to leave the list before the
            // list is closed.
            Assert.Null(await Eventually(() => Listed(address)));
            await Do("tap DevicesViewModel.CloseCommand");
        }

        /// <summary>One tracker, as an angler has one (a firmware update goes to the first tracker connected).</summary>
        const string TrackerAddress = "00:80:25:AA:10:01";

        /// <summary>
        /// Devices → Connect Bullseye (the app scans), the tracker comes within reach running the firmware (one in reach
        /// restarts so), back to Devices: the app has found and connected it, and lists it.
        /// </summary>
        async Task<IDevice> ConnectTracker(string firmware)
        {
            await OpenDevices();
            // Scanning starts, the tracker with TrackerAddress comes within reach reporting the
            // given firmware, and ButtonPressedCommand then returns to Devices.
            await Do("tap ConnectBullseyeCommand", $"tracker {TrackerAddress} {firmware}", "tap ButtonPressedCommand");
            // All three conditions must hold at once: the tracker is listed, its status is
            // Connected, and it reports the requested firmware. A tracker still reporting other
            // firmware keeps the wait going.
            await WaitFor(() => Listed(TrackerAddress) is IDevice d && d.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected && d.FirmwareVersion == firmware,
                "the tracker connected");
            // The device is read again here, because d exists only inside the lambda.
            return Listed(TrackerAddress);
        }

        [Fact]
        public async Task F2_PairAButton()
        {
            const string address = "D0:F0:18:00:10:01";
            await SignUpNewAngler("pairing");
            await OpenMap(startTrip: false);
            await OpenDevices();
            await Do("tap ConnectBullseyeCommand");
            var adding = Current<AddFlicViewModel>();
            Assert.Equal("Searching...", adding.Header);

            await Do($"button pair {address} Skiff Button");
            // The header is read from the same AddFlicViewModel captured while searching, so it
            // shows the page changing its own state.
            Assert.Equal("Connected!", adding.Header);
            Assert.Equal("Your Bullseye is now paired.\nNow learn how to gain insight on the water.", (await Eventually(() => App.Current.ViewModel as BullseyePairedViewModel)).DetailsText);
            await Do("tap CloseCommand", "tap ButtonPressedCommand");
            Assert.Equal(ConnectedDeviceTypeEnum.BullseyePro, (await Eventually(() => Listed(address)?.ConnectedDeviceType != null ? Listed(address) : null)).ConnectedDeviceType);
            await ForgetButton(address);
        }

        [Fact]
        public async Task F4_ManageAPairedButton()
        {
            const string address = "D0:F0:18:00:10:02";
            await SignUpNewAngler("buttonowner");
            await OpenMap(startTrip: false);
            await PairButton(address);
            await OpenDeviceDetails(address);
            var details = Current<BullseyeDetailsViewModel>();

            // The answer step fills in the prompt opened by the tap with the new name.
            await Do("screen DeviceDetails", "tap ItemSelectedCommand #2", "answer Skiff Button"); // the Name row
            Assert.Equal("Skiff Button", details.DeviceDetails.Single(r => r.FieldName == "Name").FieldValue);
            // The gear is found by the button's address, and its Id is the key into the
            // connected-tech data, where the name is stored as CustomModel.
            var gear = Mvx.IoCProvider.Resolve<UserGearRepository>().GetByDeviceId(address).Payload;
            Assert.Equal("Skiff Button", Mvx.IoCProvider.Resolve<UserConnectedTechDataService>().Get((int)gear.Id).Payload.CustomModel);

            // Back returns from the details page to Devices, which ForgetButton needs to be
            // current.
            await Do("back");
            await ForgetButton(address);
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
            // Dismisses the alert so the next tap reaches the page behind it.
            await Do("answer OK");

            await Do("tap ConnectByIpCommand", "answer 192.168.43.20");
            // Waits for the exact body text built from the entered address.
            await WaitFor(() => adding.Body == "Connecting to device at 192.168.43.20...", "the connection attempt");
            Assert.False(adding.ShowConnectByIp);
            await Do("tap ButtonPressedCommand", "tap DevicesViewModel.CloseCommand");
        }

        [Fact]
        public async Task F5_HandsFreeLoggingFromTheButton()
        {
            const string address = "D0:F0:18:00:10:03";
            await SignUpNewAngler("handsfree");
            await OpenMap(startTrip: true);
            await PairButton(address);
            // Closes Devices so the clicks happen with the map current.
            await Do("tap DevicesViewModel.CloseCommand");
            var waypoints = Mvx.IoCProvider.Resolve<WaypointDataService>();

            await Do($"button click {address}");
            // SingleOrDefault fails the test if one click produced more than one catch for this
            // trip.
            var catchPin = await Eventually(() => waypoints.GetWaypointsByType(WaypointType.Catch).Payload.SingleOrDefault(w => w.TripId == Trips.TripId));
            Assert.Equal((int)WaypointSource.Flic, catchPin.WaypointSource);

            await Do($"button hold {address}");
            Assert.NotNull(await Eventually(() => waypoints.GetWaypointsByType(WaypointType.GearChange).Payload.FirstOrDefault(w => w.TripId == Trips.TripId)));

            // The list was closed earlier, and ForgetButton works from the Devices list, so it is
            // opened again.
            await OpenDevices();
            await ForgetButton(address);
        }

        [Fact]
        public async Task F5_HandsFreeLoggingFromTheTracker()
        {
            await SignUpNewAngler("trackerangler");
            await OpenMap(startTrip: true);
            await ConnectTracker(TrackerFirmware.FirmwareName);
            await Do("tap DevicesViewModel.CloseCommand"); // pairing mode ends with the list
            // The trip id is captured once so every later lookup stays on this trip.
            var tripId = (int)Trips.TripId;
            // A local function, so each call queries the trip's casts afresh.
            Cast[] Casts() => TripData.GetCastsForTrip(tripId).Payload;

            await Do($"tracker cast {TrackerAddress}");
            var first = await Eventually(() => Casts().SingleOrDefault());
            // The next cast comes in a later second, as a rod's do (the backend tells a trip's casts apart by their second).
            await WaitFor(() => DateTimeOffset.Now.ToUnixTimeSeconds() > first.Timestamp.ToUnixTimeSeconds(), "the next second");
            await Do($"tracker cast {TrackerAddress}");
            await WaitFor(() => Casts().Length == 2, "the second cast");
            await Pulse();
            // The wait counts only the signed-in angler's rows, so casts left by other tests do
            // not count.
            await WaitFor(() => ServerCasts() == 2, "the casts on the backend");

            var waypoints = Mvx.IoCProvider.Resolve<WaypointDataService>();
            await Do($"tracker hook {TrackerAddress}");
            Assert.NotNull(await Eventually(() => waypoints.GetWaypointsByType(WaypointType.Hookset).Payload.FirstOrDefault(w => w.TripId == tripId)));
            await Do($"tracker press {TrackerAddress}");
            var catchPin = await Eventually(() => waypoints.GetWaypointsByType(WaypointType.Catch).Payload.SingleOrDefault(w => w.TripId == tripId));
            Assert.Equal((int)WaypointSource.Tracker, catchPin.WaypointSource);
        }

        /// <summary>This angler's casts on the backend.</summary>
        static int ServerCasts()
        {
            // Reads the backend store under its Gate. A missing casts key counts as 0, and only
            // rows whose Owner is the current LoginManager user are counted.
            lock (ApiServer.Server.Gate)
                return ApiServer.Server.Store.TryGetValue("casts", out var rows) ? rows.Count(r => r.Owner == PelraRio.LoginManager.UserId) : 0;
        }

        [Fact]
        public async Task F6_ConnectATrackerAndUpdateItsFirmware()
        {
            await SignUpNewAngler("trackerowner");
            await OpenMap(startTrip: false);
            // ConnectTracker returns the listed device, so its reported battery level is read
            // directly.
            Assert.Equal("87%", (await ConnectTracker("RC.0.5.0")).BatteryLevel);

            await OpenDeviceDetails(TrackerAddress);
            Assert.True(Current<DeviceDetailsViewModel>().UpdateFirmwareVisible);
            await Do("tap UpdateFirmware", "tap ButtonCommand");
            var update = Current<UpdateTrackerViewModel>();
            // Waits for the final status text, which appears only when the update has finished.
            await WaitFor(() => update.Status == "Firmware updated. Your Tracker will reboot and reconnect.", "the update's end");

            // The tracker took the app's bundled image.
            var bundled = new System.IO.MemoryStream();
            // The bundled stream is copied into memory so ToArray gives bytes to compare with the
            // image the tracker received.
            TrackerFirmware.Firmware().CopyTo(bundled);
            Assert.Equal(bundled.ToArray(), App.TrackerImage(TrackerAddress));
            await Do("back", "tap DevicesViewModel.CloseCommand");
        }
    }
}
