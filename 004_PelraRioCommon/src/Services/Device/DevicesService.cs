/*
 * Connects a device plugin's button and tracker events to trip recording. Clicks, holds, hook
 * sets, casts, battery reports and connection changes arrive at private handlers, which turn them
 * into catches, waypoints, status messages and trip time-track entries. Before most handlers act,
 * UpdateConnectedDeviceTypeFromGearData resolves the device's connected type. It tries the user's
 * local gear records first, then the API, and finally a type derived from the hardware. The
 * PairingDevices and IgnoreClicks flags, a 1.4 s tracker double-press window and a 2 s button
 * lockout decide whether a press is recorded. The constructor wires every plugin and trip
 * subscription, and the finalizer detaches them.
 */
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using PelraRio.LocalStorage.Repository.Gear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using PelraRio.Domain;
using PelraRio.Domain.UserGear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Trips;
using PelraRio.OldModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wellaro.LogicCommand;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.EventArgs;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Providers;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Ralvitor;

namespace PelraRio.Common.Services.Device
{
    /// <summary>
    /// Keeps no device list of its own: every device list and connection state is read from the
    /// plugin. This class adds type resolution, press interpretation and messaging on top.
    /// </summary>
    public class DevicesService : IDevicesService
    {
        private readonly IDevicesPlugin _devicesPlugin;
        private readonly IDeviceSpecific _deviceSpecific;
        private readonly TripService _tripService;
        private readonly IMvxMessenger _messenger;
        private readonly UserGearRepository _userGearRepository;
        private readonly UserRigDataService _userRigDataService;
        private readonly WaypointDataService _waypointDataService;
        private readonly GearFamilyRepository _gearRepository;
        private readonly UserLureDataService _userLureDataService;
        private readonly UserBaitDataService _userBaitDataService;
        private readonly UserFlyDataService _userFlyDataService;
        private readonly CurrentGearService _currentGearService;
        private readonly IRalvitorService _ralvitorService;
        private readonly ApiService _apiService;
        private readonly UserConnectedTechDataService _userConnectedTechDataService;
        /// <summary>
        /// While true, every button and tracker handler returns at once, so presses made during
        /// pairing never become catches, pins, hook sets or casts.
        /// </summary>
        public bool PairingDevices { get; set; }
        /// <summary>
        /// Blocks the Bullseye click, double-click and hold handlers, LogCatch and LogPin. The
        /// tracker click, hook and cast handlers don't test it, though a tracker press still
        /// reaches LogPin or LogCatch, which do.
        /// </summary>
        public bool IgnoreClicks { get; set; } = false;

        public Task RestoreState(CancellationToken cancelToken = default(CancellationToken))
        {
            return _devicesPlugin.RestoreState(cancelToken);
        }

        /// <summary>
        /// Resolves the connected type of each device the plugin reports before returning them, so
        /// callers see ConnectedDeviceType already set. The list is built after the updates finish.
        /// </summary>
        public async Task<List<IDevice>> GetCurrentDevices()
        {
            var devicesFromHardware = this._devicesPlugin.Devices;
            await this.UpdateDevicesFromGearData(devicesFromHardware);
            return devicesFromHardware.ToList();
        }

        private async Task UpdateDevicesFromGearData(IEnumerable<IDevice> devicesFromHardware)
        {
            // Each device's resolution starts at once and they run side by side; the per-MAC lock
            // serializes work only on the same device.
            var updateTasks = devicesFromHardware.Select(d => UpdateConnectedDeviceTypeFromGearData(d));
            await Task.WhenAll(updateTasks);
        }

        /// <summary>
        /// Keyed by MAC address so two events for one device can't resolve its type at the same
        /// time, while different devices proceed independently.
        /// </summary>
        private readonly AsyncLocker<string> _updateDeviceTypeLocker = new AsyncLocker<string>();
        /// <summary>
        /// Sets the device's connected type and its backing gear object, stopping at the first
        /// source that answers: hardware tracker type, then a local gear record, then the API.
        /// Ralvitor hardware returns without any update, and an exception caught below leaves
        /// whatever was last set.
        /// </summary>
        private async Task UpdateConnectedDeviceTypeFromGearData(IDevice hardwareDevice)
        {
            // Checked before taking the lock because the lock key is the MAC address, which a null
            // device can't supply.
            if (hardwareDevice == null)
            {
                // nothing to do
                return;
            }

            // Every return inside the try below still runs the finally, so the lock for this MAC
            // is released on early exits and on exceptions alike.
            await this._updateDeviceTypeLocker.LockAsync(hardwareDevice.MacAddress);
            try
            {
                // Hardware that reports itself as a tracker is typed directly with no gear object,
                // skipping both the local lookups and the API.
                if (hardwareDevice.DeviceType == DeviceType.Tracker)
                {
                    hardwareDevice.UpdateDeviceType(ConnectedDeviceTypeEnum.Tracker, null);
                    return;
                }

                // Ralvitor devices are left exactly as they are; nothing here changes their type.
                if (hardwareDevice.DeviceType == DeviceType.Ralvitor)
                {
                    return;
                }

                // This fallback comes only from the hardware type. It is applied whenever a gear,
                // rig, connected-tech or API lookup fails, so the device never stays without a
                // type. Flic1 hardware is a Bullseye, Flic2 a Bullseye Pro; other hardware gets no type (0).
                var ralvitorHardwareDeviceType = hardwareDevice.DeviceType switch
                {
                    DeviceType.Flic1 => ConnectedDeviceTypeEnum.Bullseye,
                    DeviceType.Flic2 => ConnectedDeviceTypeEnum.BullseyePro,
                    _ => default
                };

                // First source: a user gear record bound to this MAC address. A failed lookup or
                // an empty payload skips straight to the API call below.
                var userRodResult = this._userGearRepository.GetByDeviceId(hardwareDevice.MacAddress);
                if (userRodResult.Success && userRodResult.Payload != null)
                {
                    var userRodLs = userRodResult.Payload;
                    var gearFamilyResult = this._gearRepository.Get(userRodResult.Payload.GearFamilyId);
                    // A missing family, or one with no ConnectedDeviceType, gives the hardware
                    // fallback rather than an API call, because a gear record already exists for
                    // this device.
                    if (gearFamilyResult.Failure || gearFamilyResult.Payload?.ConnectedDeviceType == null)
                    {
                        LoggingService.LogException(new DeviceException($"Couldn't find GearFamily for UserGear {userRodLs.Id}: {gearFamilyResult.FailureMessage}"));
                        hardwareDevice.UpdateDeviceType(ralvitorHardwareDeviceType, null);
                        return;
                    }

                    // GearTypeId is cast to the enum; any value other than Rod or ConnectedTech
                    // lands in the final else branch below.
                    var gearType = (GearType)gearFamilyResult.Payload.GearTypeId;
                    PelraRio.Domain.UserGear.UserGear device = null;
                    // A virtual rod (a rod) is backed by the rig tied to this MAC address, and a
                    // ConnectedTech by the user's connected-tech record. Any other gear type is
                    // logged and gets the fallback.
                    if (gearType == GearType.Rod)
                    {
                        var rigResult = this._userRigDataService.GetRigForVirtualRod(hardwareDevice.MacAddress);
                        // Only a failed result leads to the fallback. A successful result with a
                        // null payload leaves device null, so control falls through to the API
                        // lookup.
                        if (rigResult.Success)
                        {
                            device = rigResult.Payload;
                        }
                        else
                        {
                            LoggingService.LogException(new DeviceException($"Couldn't find Rig for UserGear {userRodLs.Id}: {gearFamilyResult.FailureMessage}"));
                            hardwareDevice.UpdateDeviceType(ralvitorHardwareDeviceType, null);
                            return;
                        }
                    }
                    else if (gearType == GearType.ConnectedTech)
                    {
                        var connectedTechResult = this._userConnectedTechDataService.Get(userRodLs.Id);
                        if (connectedTechResult.Success)
                        {
                            device = connectedTechResult.Payload;
                        }
                        else
                        {
                            LoggingService.LogException(new DeviceException($"Failed to fetch UserConnectedTech {userRodLs.Id}: {connectedTechResult.FailureMessage}"));
                            hardwareDevice.UpdateDeviceType(ralvitorHardwareDeviceType, null);
                            return;
                        }
                    }
                    else
                    {
                        LoggingService.LogException(new DeviceException($"Invalid gearType {gearType}"));
                        hardwareDevice.UpdateDeviceType(ralvitorHardwareDeviceType, null);
                        return;
                    }

                    // The type comes from the gear family rather than the API, and the rig or
                    // connected-tech record is attached as the device's gear object.
                    if (device != null)
                    {
                        hardwareDevice.UpdateDeviceType(gearFamilyResult.Payload.ConnectedDeviceType.Value, device);
                        // we're done. no need to hit the API
                        return;
                    }
                }

                // Second source, reached when no local record supplied a gear object; the lookup
                // is keyed by MAC address.
                var apiResult = await this._apiService.GetDeviceType(hardwareDevice.MacAddress);
                ConnectedDeviceTypeEnum connectedDeviceType;
                if (apiResult.Success)
                {
                    connectedDeviceType = apiResult.Payload;
                }
                else if (apiResult.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // A not-found answer is not treated as an error: the hardware fallback is used
                    // and processing continues, so a connected-tech record is still created.
                    // Example: DeviceType.Flic2 with no gear record and a not-found reply becomes
                    // BullseyePro and gets a new record.
                    connectedDeviceType = ralvitorHardwareDeviceType;
                }
                else
                {
                    // Any other failure logs and stops with the fallback, without creating a
                    // record.
                    LoggingService.LogException(new DeviceException($"Failed to fetch ConnectedDeviceType from API: {apiResult.FailureMessage}"));
                    hardwareDevice.UpdateDeviceType(ralvitorHardwareDeviceType, null);
                    return;
                }

                if (connectedDeviceType == ConnectedDeviceTypeEnum.Tracker)
                {
                    // No connected tech objects for trackers. They are just normal devices
                    hardwareDevice.UpdateDeviceType(ConnectedDeviceTypeEnum.Tracker, null);
                    return;
                }

                // Creates a local connected-tech record for the resolved type and MAC, which then
                // becomes the device's gear object.
                var createConnectedTechResult = this._userConnectedTechDataService.CreateUserConnectedTech(connectedDeviceType, hardwareDevice.MacAddress);
                if (createConnectedTechResult.Failure)
                {
                    var extraData = new Dictionary<string, string>
                {
                    ["ConnectedDeviceType"] = connectedDeviceType.ToString(),
                    ["MacAddress"] = hardwareDevice.MacAddress
                };
                    LoggingService.LogException(new DeviceException($"Failed to create UserConnectedTech: {createConnectedTechResult.FailureMessage}"), null, extraData);
                    // Even when the record can't be created, the resolved type is kept, only
                    // without a gear object.
                    hardwareDevice.UpdateDeviceType(connectedDeviceType, null);
                    return;
                }

                hardwareDevice.UpdateDeviceType(connectedDeviceType, createConnectedTechResult.Payload);
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so callers, mostly async void event
                // handlers, carry on with the device as last typed.
                LoggingService.LogException(ex, "Failed to update device type", new Dictionary<string, string>
                {
                    ["HardwareDeviceType"] = hardwareDevice.DeviceType.ToString(),
                    ["MacAddress"] = hardwareDevice.MacAddress
                });
            }
            finally
            {
                await this._updateDeviceTypeLocker.ReleaseAsync(hardwareDevice.MacAddress);
            }
        }

        /// <summary>
        /// Raised after a Bullseye hold has gone through LogPin. The args carry the device and the
        /// waypoint result, which may be a failure, for example when no trip is running.
        /// </summary>
        public event EventHandler<BullseyeWaypointMarkedEventArgs> BullseyeHeld;

        /// <summary>
        /// Tracker double-press window: the first press starts it and a second press within the
        /// interval stops it; see LogTrackerButtonPress.
        /// </summary>
        private readonly System.Timers.Timer _trackerButtonTimer = new System.Timers.Timer();
        /// <summary>
        /// While enabled, Bullseye clicks and double-clicks are dropped. It starts after each
        /// handled click or double-click and stops itself on its first Elapsed.
        /// </summary>
        private readonly System.Timers.Timer _bullseyeLockoutTimer = new System.Timers.Timer();
        /// <summary>
        /// Relay trip start and end to the plugin through OnTripStarted and OnTripEnded.
        /// </summary>
        private readonly MessageListener<TripStartedMessage> _messageListenerStartTrip = new MessageListener<TripStartedMessage>();
        private readonly MessageListener<TripEndedMessage> _messageListenerTripEnded = new MessageListener<TripEndedMessage>();

        /// <summary>
        /// Only the plugin, trip service, messenger, gear repositories, connected-tech service and
        /// API service are null-checked; the rest are stored as given. SetUpTimer sets intervals
        /// and Elapsed handlers before any plugin handler that could start a timer is attached.
        /// </summary>
        public DevicesService(IDevicesPlugin devicesPlugin, IDeviceSpecific deviceSpecific, TripService tripService,
            IMvxMessenger messenger, UserGearRepository userRodRepository, GearFamilyRepository rodRepository, CurrentGearService currentGearService,
            UserRigDataService userRigDataService, WaypointDataService waypointDataService, UserLureDataService userLureDataService, UserBaitDataService userBaitDataService,
            UserFlyDataService userFlyDataService, UserConnectedTechDataService userConnectedTechDataService, IRalvitorService ralvitorService, ApiService apiService)
        {
            this._devicesPlugin = devicesPlugin ?? throw new ArgumentNullException(nameof(devicesPlugin));
            this._tripService = tripService ?? throw new ArgumentNullException(nameof(tripService));
            this._deviceSpecific = deviceSpecific ?? throw new ArgumentNullException(nameof(deviceSpecific));
            this._messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            this._userGearRepository = userRodRepository ?? throw new ArgumentNullException(nameof(userRodRepository));
            this._gearRepository = rodRepository ?? throw new ArgumentNullException(nameof(rodRepository));
            this._userConnectedTechDataService = userConnectedTechDataService ?? throw new ArgumentNullException(nameof(userConnectedTechDataService));
            this._userRigDataService = userRigDataService;
            this._waypointDataService = waypointDataService;
            this._userLureDataService = userLureDataService;
            this._userBaitDataService = userBaitDataService;
            this._userFlyDataService = userFlyDataService;
            this._currentGearService = currentGearService;
            this._ralvitorService = ralvitorService;
            this._apiService = apiService ?? throw new ArgumentNullException(nameof(apiService));
            this.SetUpTimer();
            this._devicesPlugin.BullseyeClick += this.DevicesPluginOnBullseyeClick;
            this._devicesPlugin.BullseyeDoubleClick += this.DevicesPluginOnBullseyeDoubleClick;
            this._devicesPlugin.BullseyeHold += this.BullseyeWasHeld;
            this._devicesPlugin.TrackerClick += this.DevicesPluginOnTrackerClick;
            this._devicesPlugin.TrackerOnHook += this.DevicesPluginOnHook;
            this._devicesPlugin.TrackerCast += this.DevicesPluginOnCast;
            this._devicesPlugin.BatteryStatusUpdated += this.BatteryStatusUpdated;
            this._devicesPlugin.DeviceDiscovered += this.DevicesDiscovered;
            this._devicesPlugin.DeviceConnected += this.DevicesConnectedEvent;
            this._devicesPlugin.DeviceDisconnected += this.DevicesDisconnectedEvent;
            this._messageListenerStartTrip.Subscribe(this.OnTripStarted);
            this._messageListenerTripEnded.Subscribe(this.OnTripEnded);
        }

        /// <summary>
        /// Detaches the plugin events, timer handlers and message listeners, and disposes both
        /// timers. It runs only when the garbage collector finalizes this instance.
        /// </summary>
        ~DevicesService()
        {
            this._devicesPlugin.BullseyeClick -= this.DevicesPluginOnBullseyeClick;
            this._devicesPlugin.BullseyeDoubleClick -= this.DevicesPluginOnBullseyeDoubleClick;
            this._devicesPlugin.BullseyeHold -= this.BullseyeWasHeld;
            this._devicesPlugin.TrackerClick -= this.DevicesPluginOnTrackerClick;
            this._devicesPlugin.TrackerOnHook -= this.DevicesPluginOnHook;
            this._devicesPlugin.TrackerCast -= this.DevicesPluginOnCast;
            this._devicesPlugin.DeviceDiscovered -= this.DevicesDiscovered;
            this._devicesPlugin.DeviceConnected -= this.DevicesConnectedEvent;
            this._devicesPlugin.DeviceDisconnected -= this.DevicesDisconnectedEvent;
            this._devicesPlugin.BatteryStatusUpdated -= this.BatteryStatusUpdated;
            this._trackerButtonTimer.Elapsed -= this.TrackerButtonTimerElapsed;
            this._bullseyeLockoutTimer.Elapsed -= this.OnLockoutTimerEnding;
            this._bullseyeLockoutTimer.Dispose();
            this._trackerButtonTimer.Dispose();
            this._messageListenerStartTrip.Unsubscribe();
            this._messageListenerTripEnded.Unsubscribe();
        }

        /// <summary>
        /// Set up the service
        /// </summary>
        public void StartService()
        {
            this._devicesPlugin.Initialize();
            this._ralvitorService.StartService();
        }

        public void ClearDisconnectedDevices() => this._devicesPlugin.ClearDisconnectedDevices();

        /// <summary>
        /// Publishes Disconnected right after asking the plugin to disconnect, without waiting for
        /// the plugin to report the change.
        /// </summary>
        public void DisconnectDevice(IDevice device)
        {
            this._devicesPlugin.DisconnectDevice(device);
            this._messenger.Publish(new DeviceStatusMessage(this, device.DeviceType, DeviceStatusMessage.StatusEnum.Disconnected, device,
                DeviceStatusMessage.ReasonEnum.ConnectionChange));
        }

        /// <summary>
        /// Forgetting publishes the same Disconnected message as DisconnectDevice.
        /// </summary>
        public void ForgetDevice(IDevice device)
        {
            this._devicesPlugin.ForgetDevice(device);
            this._messenger.Publish(new DeviceStatusMessage(this, device.DeviceType, DeviceStatusMessage.StatusEnum.Disconnected, device,
                DeviceStatusMessage.ReasonEnum.ConnectionChange));
        }

        /// <summary>
        /// Works from a MAC address alone and publishes no status message.
        /// </summary>
        public void ForgetFlic1(string macAddress)
        {
            this._devicesPlugin.ForgetFlic1(macAddress);
        }

        public void ConnectDevice(IDevice device)
        {
            // Publishes Connecting here. The Connected message comes from DevicesConnectedEvent
            // when the plugin raises DeviceConnected.
            this._devicesPlugin.ConnectDevice(device);
            this._messenger.Publish(new DeviceStatusMessage(this, device.DeviceType, DeviceStatusMessage.StatusEnum.Connecting, device,
                DeviceStatusMessage.ReasonEnum.ConnectionChange));
        }

        /// <summary>
        /// Trip boundaries reach the plugin only as trip ids.
        /// </summary>
        private void OnTripEnded(TripEndedMessage obj)
        {
            this._devicesPlugin.TripEnded(obj.TripId);
        }

        private void OnTripStarted(TripStartedMessage obj)
        {
            this._devicesPlugin.TripStarted(obj.TripId);
        }

        /// <summary>
        /// A single click records a catch, and the type refresh first makes the waypoint source
        /// match the device's latest gear binding. The 2 s lockout starts even if LogCatch returned
        /// early for lack of a trip, so any click or double-click in the next 2 seconds is dropped.
        /// </summary>
        private async void DevicesPluginOnBullseyeClick(object sender, IDevice device)
        {
            if (this.PairingDevices || this.IgnoreClicks) return;
            if (this._bullseyeLockoutTimer.Enabled) return;
            await UpdateConnectedDeviceTypeFromGearData(device);
            var waypointSource = GetWaypointSourceForDevice(device);
            await this.LogCatch(waypointSource, device.MacAddress);
            this._bullseyeLockoutTimer.Start();
        }

        /// <summary>
        /// The Flic-style buttons (the Bullseye kinds) map to Flic, and every other or unset type
        /// maps to CanWaterApp.
        /// </summary>
        private static WaypointSource GetWaypointSourceForDevice(IDevice device)
        {
            return device.ConnectedDeviceType switch
            {
                ConnectedDeviceTypeEnum.Bullseye => WaypointSource.Flic,
                ConnectedDeviceTypeEnum.BullseyePro => WaypointSource.Flic,
                ConnectedDeviceTypeEnum.RalvitorBullseye => WaypointSource.Flic,
                _ => WaypointSource.CanWaterApp,
            };
        }

        /// <summary>
        /// For a double-click, a Flic-style button (a Bullseye kind) marks a Bullseye point, and
        /// anything else marks a Custom point.
        /// </summary>
        private static WaypointType GetWaypointTypeForDevice(IDevice device)
        {
            return device.ConnectedDeviceType switch
            {
                ConnectedDeviceTypeEnum.Bullseye => WaypointType.Bullseye,
                ConnectedDeviceTypeEnum.BullseyePro => WaypointType.Bullseye,
                ConnectedDeviceTypeEnum.RalvitorBullseye => WaypointType.Bullseye,
                _ => WaypointType.Custom,
            };
        }

        /// <summary>
        /// A double-click first makes the device's virtual rod, if any, the current gear, then
        /// drops a pin whose type and source follow the resolved connected type. It shares the
        /// lockout with single clicks. Example: a BullseyePro gives a Bullseye pin from Flic, and
        /// an untyped device gives a Custom pin from CanWaterApp.
        /// </summary>
        private async void DevicesPluginOnBullseyeDoubleClick(object sender, IDevice device)
        {
            if (this.PairingDevices || this.IgnoreClicks) return;
            if (this._bullseyeLockoutTimer.Enabled) return;
            await UpdateConnectedDeviceTypeFromGearData(device);
            this.SetCurrentGearToVRIfApplicable(device.MacAddress);
            var source = GetWaypointSourceForDevice(device);
            var type = GetWaypointTypeForDevice(device);
            LogPin(type, source, device.MacAddress);
            this._bullseyeLockoutTimer.Start();
        }

        /// <summary>
        /// Runs even while pairing and outside trips. The type refresh before publishing means the
        /// UI message carries a resolved ConnectedDeviceType.
        /// </summary>
        private async void BatteryStatusUpdated(object sender, BatteryLevelEventArgs args)
        {
            // Send device health update to server
            SendDeviceHealth(args.MacAddress, args.BatteryLevel);

            // Update message for ui
            await this.UpdateConnectedDeviceTypeFromGearData(args.Device);
            this._messenger.Publish(new DeviceStatusMessage(this, args.Device.DeviceType, DeviceStatusMessage.StatusEnum.Connected, args.Device,
                DeviceStatusMessage.ReasonEnum.BatteryUpdate));
        }

        /// <summary>
        /// A hold neither checks nor starts the lockout timer, and a device with no connected type
        /// falls back to the Flic source. BullseyeHeld is raised with LogPin's result whether or
        /// not a pin was made.
        /// </summary>
        private async void BullseyeWasHeld(object sender, IDevice device)
        {
            if (this.PairingDevices || this.IgnoreClicks) return;
            await UpdateConnectedDeviceTypeFromGearData(device);
            var waypointSource = device.ConnectedDeviceType?.ToWaypointSource() ?? WaypointSource.Flic;
            var waypointResult = this.LogPin(WaypointType.GearChange, waypointSource, device.MacAddress);
            this.BullseyeHeld?.Invoke(this, new BullseyeWaypointMarkedEventArgs(device, waypointResult));
        }

        /// <summary>
        /// Tests only PairingDevices; IgnoreClicks is checked later inside LogPin or LogCatch.
        /// </summary>
        private void DevicesPluginOnTrackerClick(object sender, IDevice device)
        {
            if (this.PairingDevices) return;
            this.LogTrackerButtonPress(device.MacAddress);
        }

        private void DevicesPluginOnHook(object sender, IDevice device)
        {
            if (this.PairingDevices) return;
            // Goes straight to the trip service, so unlike LogPin there is no trip-running check,
            // no outside-trip message and no sound.
            this._tripService.MarkWaypoint(WaypointType.Hookset, null, WaypointSource.CanWaterApp, device.MacAddress);
        }
        private void DevicesPluginOnCast(object sender, EventArgs e)
        {
            if (this.PairingDevices) return;
            // Casts take the same direct path as hook sets, and no device is involved.
            this._tripService.SaveTripCast();
        }

        private void DevicesDiscovered(object sender, IEnumerable<IDevice> e)
        {
            // Always published as a Tracker discovery, carrying only the first discovered device,
            // or null when the list is empty.
            this._messenger.Publish(new DeviceStatusMessage(this, DeviceType.Tracker, DeviceStatusMessage.StatusEnum.Discovered, e.FirstOrDefault(),
                DeviceStatusMessage.ReasonEnum.ConnectionChange));
        }

        /// <summary>
        /// The plugin gets the current trip id, or the default when none is set, before the type is
        /// resolved and Connected is published. Flic1 and Flic2 buttons also report battery health.
        /// During a trip, Flic1, Flic2 and tracker connections are logged as time-track events.
        /// </summary>
        private async void DevicesConnectedEvent(object sender, IDevice e)
        {
            this._devicesPlugin.TripStarted(this._tripService.TripId.GetValueOrDefault());
            await UpdateConnectedDeviceTypeFromGearData(e);
            this._messenger.Publish(new DeviceStatusMessage(this, e.DeviceType, DeviceStatusMessage.StatusEnum.Connected, e,
                DeviceStatusMessage.ReasonEnum.ConnectionChange));

            if (e.DeviceType == DeviceType.Flic1 || e.DeviceType == DeviceType.Flic2)
            {
                SendDeviceHealth(e.MacAddress, e.BatteryLevelValue);
            }
            if (this._tripService.TripRunning && (e.DeviceType == DeviceType.Flic1 || e.DeviceType == DeviceType.Flic2 || e.DeviceType == DeviceType.Tracker))
            {
                // Resolved from the IoC container on each event rather than injected.
                var tripDataService = Mvx.IoCProvider.Resolve<TripDataService>();
                tripDataService.SaveTripTimeTrack(new TripTimeTrack()
                {
                    TripEventType = (e.DeviceType == DeviceType.Flic1 || e.DeviceType == DeviceType.Flic2) ? TripTimeTrackType.BULLSEYECONNECTED : TripTimeTrackType.TRACKERCONNECTED,
                    DeviceId = e.MacAddress,
                    TripId = this._tripService.TripId.GetValueOrDefault(),
                    EventTime = DateTimeOffset.Now
                });
            }
        }

        private void SendDeviceHealth(string macAddress, double batteryLevel)
        {
            // The API call's task is passed to Ignore rather than awaited, so the handler doesn't
            // wait on the network; the timestamp is taken locally.
            this._apiService.SaveConnectedDeviceHealth(macAddress, DateTimeOffset.Now, batteryLevel, 0).Ignore();
        }

        /// <summary>
        /// Mirrors DevicesConnectedEvent for disconnects: a type refresh, a Disconnected message,
        /// and a time-track entry during a trip. DeviceId uses a null-conditional in case the args
        /// carry no device.
        /// </summary>
        private async void DevicesDisconnectedEvent(object sender, DeviceEventArgs e)
        {
            await UpdateConnectedDeviceTypeFromGearData(e.Device);

            this._messenger.Publish(new DeviceStatusMessage(this, e.DeviceType, DeviceStatusMessage.StatusEnum.Disconnected, e.Device,
                DeviceStatusMessage.ReasonEnum.ConnectionChange));

            if (this._tripService.TripRunning && (e.DeviceType == DeviceType.Flic1 || e.DeviceType == DeviceType.Flic2 || e.DeviceType == DeviceType.Tracker))
            {
                var tripDataService = Mvx.IoCProvider.Resolve<TripDataService>();
                tripDataService.SaveTripTimeTrack(new TripTimeTrack()
                {
                    TripEventType = e.DeviceType switch
                    {
                        DeviceType.Flic1 => TripTimeTrackType.BULLSEYEDISCONNECTED,
                        DeviceType.Flic2 => TripTimeTrackType.BULLSEYEDISCONNECTED,
                        DeviceType.Tracker => TripTimeTrackType.TRACKERDISCONNECTED,
                        _ => default(TripTimeTrackType)
                    },
                    DeviceId = e.Device?.MacAddress,
                    TripId = this._tripService.TripId.GetValueOrDefault(),
                    EventTime = DateTimeOffset.Now
                });
            }
        }

        public bool TrackerIsConnected => this._devicesPlugin.TrackerConnected;
        public bool DeviceIsConnected => this._devicesPlugin.DeviceIsConnected;

        public Task<BluetoothState> GetBluetoothState(bool promptIfUnauthorized) => this._devicesPlugin.GetBluetoothState(promptIfUnauthorized);

        /// <summary>
        /// Tells single from double tracker presses with the 1.4 s timer. Example: presses at 0 s
        /// and 0.9 s stop the timer and drop one Custom pin. A lone press at 0 s lets the timer
        /// elapse at 1.4 s, and TrackerButtonTimerElapsed records a catch.
        /// </summary>
        private void LogTrackerButtonPress(string macAddress)
        {
            if (this._trackerButtonTimer.Enabled)
            {
                this._trackerButtonTimer.Stop();
                this.LogPin(WaypointType.Custom, WaypointSource.Tracker, macAddress);
            }
            else
            {
                this._trackerButtonTimer.Start();
            }
        }

        /// <summary>
        /// The catch goes to the first tracker the plugin lists, with a null MAC if none is listed,
        /// since the pressed device's MAC isn't stored. LogCatch's task goes to Ignore because this
        /// Elapsed handler returns void.
        /// </summary>
        private void TrackerButtonTimerElapsed(object sender, EventArgs e)
        {
            this._trackerButtonTimer.Stop();
            var device = this._devicesPlugin.Devices.FirstOrDefault(d => d.DeviceType == DeviceType.Tracker);
            this.LogCatch(WaypointSource.Tracker, device?.MacAddress).Ignore();
        }

        /// <summary>
        /// Outside a trip, the UI is told through DeviceClickedOutsideOfTripMessage and nothing is
        /// recorded. The virtual-rod gear is selected before the current gear is read, so the
        /// snapshot stored with the catch includes that rig and its reselected lure, bait or fly.
        /// </summary>
        private async Task LogCatch(WaypointSource source, string macAddress)
        {
            if (this.PairingDevices || this.IgnoreClicks) return;
            if (!this._tripService.TripRunning)
            {
                this._messenger.Publish(new DeviceClickedOutsideOfTripMessage(this));
                return;
            }

            this.SetCurrentGearToVRIfApplicable(macAddress);

            var currentGear = await this._currentGearService.GetCurrentGear();
            this._tripService.RecordCatch(source: source, deviceMacAddress: macAddress, gearSnapshot: currentGear);
            await this._deviceSpecific.PlaySoundAsyncDevice(DeviceSounds.Catch);
        }

        /// <summary>
        /// When the MAC belongs to a virtual rod, its rig becomes current gear and the lure, bait
        /// and fly references last recorded for this device in the current trip are reselected.
        /// Nothing changes when the MAC has no rig.
        /// </summary>
        private void SetCurrentGearToVRIfApplicable(string macAddress)
        {
            var rigResult = this._userRigDataService.GetRigForVirtualRod(macAddress);
            if (rigResult.Success)
            {
                this._currentGearService.SelectRig(rigResult.Payload.Id.Value, rigResult.Payload.Name);

                var lastGearUsed = this._waypointDataService.GetLastUserGearReferenceForConnectedDevice(this._tripService.TripId.GetValueOrDefault(), macAddress);
                if (lastGearUsed.Success && lastGearUsed.Payload != null && lastGearUsed.Payload.Any())
                {
                    var lastUsedGearForRig = lastGearUsed.Payload;
                    var found = DoIt<UserLure>(id => this._userLureDataService.Get(id), (lureId, lureName) => this._currentGearService.SelectLure(lureId, lureName));
                    // Uses |= rather than || so all three gear kinds are tried even after one has
                    // been found.
                    found |= DoIt<UserBait>(id => this._userBaitDataService.Get(id), (baitId, baitName) => this._currentGearService.SelectBait(baitId, baitName));
                    found |= DoIt<UserFly>(id => this._userFlyDataService.Get(id), (flyId, flyName) => this._currentGearService.SelectFly(flyId, flyName));

                    // Local helper over the captured lastUsedGearForRig, matching on the class
                    // name; for example, typeof(UserLure).Name is "UserLure". The id is selected
                    // even when the gear lookup fails, just with an empty display name.
                    bool DoIt<T>(Func<int, ServiceResult<T>> GetUserGear, Action<long, string> action) where T : PelraRio.Domain.UserGear.UserGear
                    {
                        var typeName = typeof(T).Name;
                        if (lastUsedGearForRig.TryGet(i => i.Type == typeName, out var gearReference))
                        {
                            var userGearResult = GetUserGear(gearReference.Id);
                            action?.Invoke(gearReference.Id, userGearResult.Success ? userGearResult.Payload.GetDisplayName(false) : string.Empty);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared pin path for double-clicks, holds and tracker double presses. Refusals come back
        /// as failed results with a message rather than as exceptions.
        /// </summary>
        private ServiceResult<Waypoint> LogPin(WaypointType waypointType, WaypointSource source, string macAddress)
        {
            if (this.PairingDevices || this.IgnoreClicks) return ServiceResult<Waypoint>.IsFailure("Ignoring device events");
            if (!this._tripService.TripRunning)
            {
                this._messenger.Publish(new DeviceClickedOutsideOfTripMessage(this));
                return ServiceResult<Waypoint>.IsFailure("No trip running");
            }

            // The waypoint sound runs on the thread pool and isn't awaited, so the pin is marked
            // without waiting for playback.
            Task.Run(() => this._deviceSpecific.PlaySoundAsyncDevice(DeviceSounds.Waypoint));
            return this._tripService.MarkWaypoint(waypointType, null, source, macAddress);
        }

        /// <summary>
        /// 1.4 s is 1400 ms for the tracker double-press window, and 2 s is 2000 ms for the
        /// Bullseye lockout. Both Elapsed handlers stop their timer, so each runs once per start.
        /// </summary>
        private void SetUpTimer()
        {
            this._trackerButtonTimer.Elapsed += this.TrackerButtonTimerElapsed;
            this._trackerButtonTimer.Interval = TimeSpan.FromSeconds(1.4).TotalMilliseconds;
            this._bullseyeLockoutTimer.Interval = TimeSpan.FromSeconds(2).TotalMilliseconds;
            this._bullseyeLockoutTimer.Elapsed += this.OnLockoutTimerEnding;
        }

        private void OnLockoutTimerEnding(object sender, System.Timers.ElapsedEventArgs e)
        {
            this._bullseyeLockoutTimer.Stop();
        }

        public void StartScanning()
        {
            this._devicesPlugin.StartScanning();
        }

        public void ConnectToKnownDevices()
        {
            // Reconnects every device not marked Disconnected. ToArray takes a snapshot so the
            // loop doesn't depend on changes ConnectDevice may make to the plugin's list. Unlike
            // ConnectDevice, no Connecting message is published.
            var devices = this._devicesPlugin.Devices.Where(d => d.ConnectionStatus != DeviceStatusMessage.StatusEnum.Disconnected).ToArray();
            foreach (var device in devices)
            {
                this._devicesPlugin.ConnectDevice(device);
            }
        }

        public void StopScanning()
        {
            this._devicesPlugin.StopScanning();
        }

        /// <summary>
        /// The metadata string goes to the plugin with the request; UploadDeviceLogs passes
        /// serialized device info here.
        /// </summary>
        public Task<byte[]> GetFlicLogs(string metadata)
        {
            return this._devicesPlugin.GetFlicLogs(metadata);
        }

        /// <summary>
        /// Collects logs with the device info as JSON metadata and uploads the returned bytes. An
        /// upload failure is logged and returned as a failed result.
        /// </summary>
        public async Task<ServiceResult> UploadDeviceLogs(CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                var deviceInfo = this._deviceSpecific.GetDeviceInfo();
                var metadata = JsonConvert.SerializeObject(deviceInfo);
                var logs = await this.GetFlicLogs(metadata);
                var uploadResult = await this._apiService.UploadDeviceLogs(logs);
                if (uploadResult.Success) return ServiceResult.IsSuccess();

                LoggingService.LogException(new DeviceLogException($"Device log upload failed: {uploadResult.FailureMessage}"));
                return ServiceResult.IsFailure(uploadResult.FailureMessage);
            }
            catch (Exception e)
            {
                // Cancellation is rethrown only when this caller's token asked for it. Any other
                // exception, including a cancellation from elsewhere, becomes a logged failure
                // result.
                if (e is OperationCanceledException && cancelToken.IsCancellationRequested) throw;
                var exception = new DeviceLogException("UploadDeviceLogs failed", e);
                LoggingService.LogException(exception, "Failed to collect device logs");
                return ServiceResult.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Used only by UploadDeviceLogs to wrap log-collection and upload errors before they are
        /// logged.
        /// </summary>
        private class DeviceLogException : System.Exception
        {
            public DeviceLogException(string message, Exception innerException) : base(message, innerException)
            {
            }

            public DeviceLogException(string message) : base(message)
            {
            }
        }
    }
}
