/*
 * Joins three device sources behind IDevicesPlugin: the BLE tracker scan and the two button
 * services, whose events are re-raised with this plugin as the sender. Initialize must run first,
 * because it attaches the discovery handler and the service handlers. Trackers live in _trackers,
 * keyed by Bluetooth address; scan discovery adds them, and only ForgetDevice and
 * ClearDisconnectedDevices remove them. Each per-device operation branches on DeviceType: trackers
 * are looked up by MacAddress in _trackers, and buttons go to the service that ServiceFor picks.
 * Devices is rebuilt from all three sources on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.OS;
using PelraRio;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;

namespace LorveNex.Droid.Bluetooth
{
    /// <summary>
    /// The Android device layer: trackers found by the BLE scan, first-generation buttons through
    /// BullseyeDroid and second-generation ones through Flic2ServiceDroid. The buttons' events are
    /// passed on as the Bullseye events.
    /// </summary>
    public class DevicesPluginDroid : IDevicesPlugin
    {
        readonly BluetoothLEMgr _bleManager = new BluetoothLEMgr();
        /// <summary>
        /// The shared BullseyeDroid instance, the same one GetFlicLogs reads from.
        /// </summary>
        readonly IFlicServiceDroid _flic1 = BullseyeDroid.Instance;
        readonly IFlicServiceDroid _flic2 = new Flic2ServiceDroid();
        /// <summary>
        /// Lookups use device.MacAddress, so a tracker is found only when that value equals the
        /// address it was stored under.
        /// </summary>
        readonly Dictionary<string, Tracker> _trackers = new Dictionary<string, Tracker>();
        bool _initialized;

        public event EventHandler<IDevice> TrackerClick;
        public event EventHandler TrackerCast;
        public event EventHandler<IDevice> TrackerOnHook;
        public event EventHandler<IDevice> BullseyeClick;
        public event EventHandler<IDevice> BullseyeDoubleClick;
        public event EventHandler<IDevice> BullseyeHold;
        public event EventHandler<BatteryLevelEventArgs> BatteryStatusUpdated;
        public event EventHandler<IEnumerable<IDevice>> DeviceDiscovered;
        public event EventHandler<IDevice> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler ConnectionError;

        /// <summary>
        /// Later calls do nothing.
        /// </summary>
        public void Initialize()
        {
            // Without this guard, a second call would attach every handler again and raise each
            // event twice.
            if (_initialized) return;
            _initialized = true;

            _bleManager.Initialize();
            _bleManager.DeviceDiscovered += OnBleDeviceDiscovered;

            // Both services get the same forwarding handlers, so listeners can tell the two
            // generations apart only by the device's type.
            foreach (var service in new[] { _flic1, _flic2 })
            {
                service.ButtonClick += (sender, device) => BullseyeClick?.Invoke(this, device);
                service.ButtonDoubleClick += (sender, device) => BullseyeDoubleClick?.Invoke(this, device);
                service.ButtonHold += (sender, device) => BullseyeHold?.Invoke(this, device);
                service.DeviceConnected += (sender, device) => DeviceConnected?.Invoke(this, device);
                // A null device falls back to Flic1 as its type: a Flic2 service reporting null
                // raises DeviceEventArgs(Flic1, null).
                service.DeviceDisconnected += (sender, device) => DeviceDisconnected?.Invoke(this, new DeviceEventArgs(device?.DeviceType ?? DeviceType.Flic1, device));
                service.BatteryStatusUpdated += (sender, e) => BatteryStatusUpdated?.Invoke(this, e);
                service.ConnectionError += (sender, e) => ConnectionError?.Invoke(this, e);
                // The service is initialised after its handlers are attached, so events it raises
                // during Initialize still reach them.
                service.Initialize();
            }
        }

        /// <summary>
        /// Reconnects the trackers met in this session that have lost their connection.
        /// </summary>
        public async Task RestoreState(CancellationToken cancelToken = default)
        {
            // ToList takes a snapshot because Connect awaits, and discovery could add to the
            // dictionary during enumeration, which would throw.
            foreach (var tracker in _trackers.Values.Where(t => !t.IsConnected).ToList())
            {
                // A failure other than cancellation is logged and the loop goes on to the next
                // tracker; cancellation propagates and ends the loop.
                try
                {
                    await Connect(tracker, cancelToken);
                }
                catch (Exception e) when (!(e is OperationCanceledException))
                {
                    LoggingService.LogException(e);
                }
            }
        }

        /// <summary>
        /// The adapter's state; a phone without an adapter is Unsupported.
        /// </summary>
        public Task<BluetoothState> GetBluetoothState(bool promptIfUnauthorized)
        {
            // DefaultAdapter is null on hardware without Bluetooth.
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
                return Task.FromResult(BluetoothState.Unsupported);

            switch (adapter.State)
            {
                case State.On:
                    return Task.FromResult(BluetoothState.PoweredOn);
                case State.Off:
                    return Task.FromResult(BluetoothState.PoweredOff);
                // Both transitional states are reported as Resetting.
                case State.TurningOn:
                case State.TurningOff:
                    return Task.FromResult(BluetoothState.Resetting);
                default:
                    return Task.FromResult(BluetoothState.Unknown);
            }
        }

        public bool TrackerConnected => _trackers.Values.Any(t => t.IsConnected);

        /// <summary>
        /// Builds the whole Devices list on every read, buttons included, whereas TrackerConnected
        /// checks trackers only.
        /// </summary>
        public bool DeviceIsConnected => Devices.Any(d => d.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected);

        /// <summary>
        /// A fresh list on each read, with trackers first, then first-generation buttons, then
        /// second-generation ones, so callers can enumerate it while the sources change.
        /// </summary>
        public IEnumerable<IDevice> Devices
            => _trackers.Values.Select(t => t.ToDevice())
                .Concat(_flic1.Devices)
                .Concat(_flic2.Devices)
                .ToList();

        public void TripStarted(long tripId)
        {
            // Only trackers connected at this moment get the trip; ones that connect later do not.
            foreach (var tracker in _trackers.Values.Where(t => t.IsConnected))
                tracker.StartTrip(tripId, CancellationToken.None);
        }

        public void TripEnded(long tripId)
        {
            foreach (var tracker in _trackers.Values.Where(t => t.IsConnected))
                tracker.StopTrip(tripId, CancellationToken.None);
        }

        public void DisconnectAllDevices()
        {
            // Each connected device goes through DisconnectDevice, so trackers and buttons each
            // take their own path.
            foreach (var device in Devices.Where(d => d.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected).ToList())
                DisconnectDevice(device);
        }

        public void ForgetDevice(IDevice device)
        {
            // The tracker is disconnected before it is dropped; once it leaves the dictionary, the
            // next scan can discover and announce it again.
            if (device.DeviceType == DeviceType.Tracker)
            {
                DisconnectDevice(device);
                _trackers.Remove(device.MacAddress);
            }
            else
            {
                // A device of any other type gets null from ServiceFor, and nothing happens.
                ServiceFor(device)?.ForgetDevice(device);
            }
        }

        public void ForgetFlic1(string macAddress)
        {
            // Forgets a first-generation button by address alone, without needing an IDevice.
            _flic1.ForgetBullseye(macAddress);
        }

        public void DisconnectDevice(IDevice device)
        {
            if (device.DeviceType == DeviceType.Tracker)
            {
                // An address not in the dictionary is ignored.
                if (_trackers.TryGetValue(device.MacAddress, out var tracker))
                    tracker.DisconnectAsync(CancellationToken.None);
            }
            else
            {
                ServiceFor(device)?.Disconnect(device);
            }
        }

        public void ConnectDevice(IDevice device)
        {
            if (device.DeviceType == DeviceType.Tracker)
            {
                // ConnectTracker returns before connecting ends, and it reports failure through
                // ConnectionError instead of throwing.
                if (_trackers.TryGetValue(device.MacAddress, out var tracker))
                    ConnectTracker(tracker);
            }
            else
            {
                ServiceFor(device)?.Connect(device);
            }
        }

        /// <summary>
        /// Drops the trackers that are not connected, so the next scan can offer them again.
        /// </summary>
        public void ClearDisconnectedDevices()
        {
            // The keys are copied first, because removing from a dictionary while enumerating it
            // throws.
            foreach (var address in _trackers.Where(t => !t.Value.IsConnected).Select(t => t.Key).ToList())
                _trackers.Remove(address);
        }

        public void StartScanning()
        {
            // The tracker's service UUID is passed to the BLE scan.
            _bleManager.StartScanning(new ParcelUuid(Tracker.AnglrService));
            _flic1.StartScan();
            _flic2.StartScan();
        }

        public void StopScanning()
        {
            _flic1.StopScan();
            _flic2.StopScan();
        }

        public async Task UpdateTrackerFirmware(Action<string, long?, long?> progressCallback, CancellationToken cancelToken)
        {
            // Takes the first connected tracker in dictionary order; with none connected, it
            // throws before any firmware is sent.
            var tracker = _trackers.Values.FirstOrDefault(t => t.IsConnected)
                ?? throw new InvalidOperationException("No tracker is connected");

            await tracker.UpdateFirmware(TrackerFirmware.Firmware(), progressCallback, cancelToken);
        }

        public Task<byte[]> GetFlicLogs(string metadata)
        {
            // Logs come only from the first-generation service.
            return Task.FromResult(BullseyeDroid.Instance.GetLogs(metadata));
        }

        /// <summary>
        /// Trackers and any other type map to null, and every caller uses ?., so such devices are
        /// skipped.
        /// </summary>
        IFlicServiceDroid ServiceFor(IDevice device)
        {
            switch (device.DeviceType)
            {
                case DeviceType.Flic1:
                    return _flic1;
                case DeviceType.Flic2:
                    return _flic2;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A tracker seen for the first time is kept and announced; any other device the scan
        /// reports is ignored.
        /// </summary>
        void OnBleDeviceDiscovered(object sender, BluetoothDevice bluetoothDevice)
        {
            // A known address returns early, so each tracker gets its handlers once and is
            // announced once.
            if (_trackers.ContainsKey(bluetoothDevice.Address))
                return;

            Tracker tracker;
            try
            {
                // A device that the Tracker constructor rejects with ArgumentException is not
                // stored, so it is tried again each time the scan reports it.
                tracker = new Tracker(bluetoothDevice);
            }
            catch (ArgumentException)
            {
                return;
            }

            // Each forwarded event carries a fresh ToDevice snapshot taken when the event fires.
            tracker.ButtonClick += (s, e) => TrackerClick?.Invoke(this, tracker.ToDevice());
            tracker.Cast += (s, e) => TrackerCast?.Invoke(this, EventArgs.Empty);
            tracker.HookSet += (s, e) => TrackerOnHook?.Invoke(this, tracker.ToDevice());
            // Connected is told once the tracker is ready (see Connect); only the link's end is told from here.
            tracker.ConnectionStateChanged += (s, connected) =>
            {
                if (!connected)
                    DeviceDisconnected?.Invoke(this, new DeviceEventArgs(DeviceType.Tracker, tracker.ToDevice()));
            };
            // Stored before DeviceDiscovered is raised, so that handlers of that event can already
            // connect to it through ConnectDevice.
            _trackers[bluetoothDevice.Address] = tracker;

            DeviceDiscovered?.Invoke(this, new[] { tracker.ToDevice() });
        }

        /// <summary>
        /// async void, so every exception is caught here and logged; an exception escaping it would
        /// reach the synchronization context with no caller to catch it.
        /// </summary>
        async void ConnectTracker(Tracker tracker)
        {
            try
            {
                await Connect(tracker, CancellationToken.None);
            }
            catch (Exception e)
            {
                LoggingService.LogException(e);
                ConnectionError?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A tracker counts as connected once its services are found and its details read, so that the
        /// trip the app then writes to it finds its characteristics.
        /// </summary>
        async Task Connect(Tracker tracker, CancellationToken cancelToken)
        {
            // If ConnectAsync throws, DeviceConnected is never raised for this attempt.
            await tracker.ConnectAsync(cancelToken);
            DeviceConnected?.Invoke(this, tracker.ToDevice());
        }
    }
}
