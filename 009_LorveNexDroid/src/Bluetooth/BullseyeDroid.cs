/*
 * Wraps the Flic button library behind IFlicServiceDroid. A single FlicManager, created lazily,
 * supplies the known buttons, and Devices rebuilds Device records from them on every read.
 * Initialize, Connect and scan completion attach a BullseyeButtonAdapter to buttons, and that
 * adapter turns library callbacks into the public click, connection and battery events raised on
 * the static Instance. StartScan and StopScan drive the library's scan wizard, and ShouldScan
 * records whether scanning is still wanted so ScanWizardListener can restart a failed scan.
 * Buttons and devices are matched by Bluetooth address throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Widget;
using PelraRio;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using Java.Lang;
using Java.Util;
using Nito.AsyncEx;
using IO.Telrivo.Poiclib;
using static IO.Telrivo.Poiclib.FlicButton;

namespace LorveNex.Droid.Bluetooth
{

    public class BullseyeDroid : IFlicServiceDroid
    {
        private readonly BullseyeButtonAdapter BullseyeAdapter;
        private readonly ScanWizardListener _scanWizard;      
        private static readonly Context _appContext;
        private bool _initialized;
         
        /// <summary>
        /// The Lazy holds off FlicManager.Init until Value is first read. The constructor never
        /// reads it, so by the time it runs the static constructor has already assigned
        /// _appContext.
        /// </summary>
        private static readonly Lazy<FlicManager> _manager = new Lazy<FlicManager>(() =>
        {
            FlicManager.Init(_appContext, "YOUR_FLIC_APP_ID", "YOUR_FLIC_APP_SECRET");
            return FlicManager.Manager;
        });

        /// <summary>
        /// Instance is built before _appContext is set. That order only works because nothing in
        /// the instance constructor touches _manager or _appContext.
        /// </summary>
        static BullseyeDroid()
        {
            Instance = new BullseyeDroid();
            _appContext = Application.Context;
        }

        public event EventHandler<IDevice> ButtonClick;
        public event EventHandler<IDevice> ButtonDoubleClick;
        public event EventHandler<IDevice> ButtonHold;
        public event EventHandler<IDevice> DeviceConnected;
        public event EventHandler<IDevice> DeviceDisconnected;
        public event EventHandler<BatteryLevelEventArgs> BatteryStatusUpdated;
        public event EventHandler ConnectionError;

        public static BullseyeDroid Instance { get; }
        /// <summary>
        /// Records whether scanning is wanted. StartScan and StopScan use it to ignore repeated
        /// calls, and ScanWizardListener.OnFailed reads it to decide whether to restart the wizard.
        /// </summary>
        private bool ShouldScan { get; set; }
        private bool PrivateDeviceDiscoveredSent { get; set; }

        public BullseyeDroid()
        {
            BullseyeAdapter = new BullseyeButtonAdapter(this);
            _scanWizard = new ScanWizardListener();
        }

        /// <summary>
        /// Builds a new list on every read by querying the manager's known buttons. Callers
        /// therefore see current connection states, but each read repeats the work.
        /// </summary>
        public IEnumerable<Device> Devices
        {
            get
            {
                var devices = new List<Device>();
                foreach (var button in _manager.Value.KnownButtons)
                {
                    DeviceStatusMessage.StatusEnum status;

                    // Only the three named states map directly. Any other state value is reported
                    // as Disconnecting.
                    if (button.ConnectionState == StateConnected)
                        status = DeviceStatusMessage.StatusEnum.Connected;
                    else if (button.ConnectionState == StateConnecting)
                        status = DeviceStatusMessage.StatusEnum.Connecting;
                    else if (button.ConnectionState == StateDisconnected)
                        status = DeviceStatusMessage.StatusEnum.Disconnected;
                    else
                        status = DeviceStatusMessage.StatusEnum.Disconnecting;

                    var batteryLevel = BatteryLevel(button);
                    // The button address is passed both as identifier and as MAC address, which is
                    // why lookups elsewhere can match on either. The battery level is also passed
                    // as a fraction: a level of 80 gives 0.8, and an unknown level gives 0.
                    devices.Add(new Device(DeviceType.Flic1, button.Name, status, button.BdAddr, button.BdAddr,
                        batteryLevel, null, batteryLevel.HasValue ? batteryLevel.Value / 100d : 0));
                }
                return devices;
            }
        }

        /// <summary>
        /// Returns null when either the button or its BatteryLevel is null, so Devices can tell an
        /// unknown level apart from a real one.
        /// </summary>
        private static int? BatteryLevel(FlicButton button)
        {
            if (button?.BatteryLevel == null)
                return null;
            return (int)button.BatteryLevel;
        }

        /// <summary>
        /// Runs at most once per object. It attaches this object's adapter and calls Connect on
        /// every button the manager already knows.
        /// </summary>
        public void Initialize()
        {
            if (_initialized) return;
            var buttons = _manager.Value.KnownButtons;
            foreach (var button in buttons)
            {
                button.SetEventListener(BullseyeAdapter);
                button.Connect();
            }
            _initialized = true;
        }

        /// <summary>
        /// Clearing PrivateDeviceDiscoveredSent here starts each scan session fresh.
        /// </summary>
        public void StartScan()
        {
            // already scanning
            if (ShouldScan) return;
            ShouldScan = true;
            PrivateDeviceDiscoveredSent = false;
            _manager.Value.ScanWizard.Start(_scanWizard);
        }

        public void StopScan()
        {
            // already not scanning
            if (!ShouldScan) return;
            ShouldScan = false;
            _manager.Value.ScanWizard.Cancel();
        }

        /// <summary>
        /// Blocks the calling thread, polling every 100 ms until the button reports disconnected or
        /// about 3 seconds pass. The method then returns without signalling whether the disconnect
        /// finished.
        /// </summary>
        public void Disconnect(IDevice device)
        {
            var button = GetButtonFromDevice(device);
            if (button ==null)
                return;
            button.DisconnectOrAbortPendingConnection();
            var keepTrying = true;
            var started = DateTime.Now;
            while (button.ConnectionState != FlicButton.StateDisconnected && keepTrying)
            {
                System.Threading.Thread.Sleep(100);
                keepTrying = DateTime.Now - started < TimeSpan.FromSeconds(3);
            }
        }

        /// <summary>
        /// Unknown devices are ignored. The button is disconnected or its pending connection
        /// aborted before the manager forgets it.
        /// </summary>
        public void ForgetDevice(IDevice device)
        {
            var button = GetButtonFromDevice(device);
            if (button == null)
                return;
            button.DisconnectOrAbortPendingConnection();
            _manager.Value.ForgetButton(button);

        }

        /// <summary>
        /// Matches the address case-insensitively, unlike GetButtonFromDevice. Any exception is
        /// swallowed, so callers get no signal of failure.
        /// </summary>
        public void ForgetBullseye(string macAddress)
        {
            try
            {
                var button = _manager.Value.KnownButtons.FirstOrDefault(b => b.BdAddr.Equals(macAddress, StringComparison.OrdinalIgnoreCase));
                if (button == null)   
                    return;
                _manager.Value.ForgetButton(button);
                if (button?.ConnectionState == FlicButton.StateConnected)
                {
                    button.DisconnectOrAbortPendingConnection();
                }
            }
            catch { }
        }

        public void Connect(IDevice device)
        {
            var button = GetButtonFromDevice(device);
            if (button == null)
                return;
            // Attaches the adapter owned by Instance, not this object's, so events always flow
            // through the singleton.
            button.SetEventListener(Instance.BullseyeAdapter);
            button.Connect();
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the button address with the device Identifier.
        /// Returns null when no known button matches.
        /// </summary>
        private FlicButton GetButtonFromDevice(IDevice device)
        {
            return _manager.Value.KnownButtons.FirstOrDefault(b => b.BdAddr == device.Identifier);
        }

        public byte[] GetLogs(string metadata)
        {
            return _manager.Value.GetLogs(metadata);
        }

        /// <summary>
        /// Receives scan wizard results. The discovery and BLE-connected callbacks do nothing.
        /// </summary>
        public class ScanWizardListener : FlicScanWizard.Callback
        {
            public override void OnDiscovered(FlicScanWizard wizard, string bdAddr, int rssi, bool isPrivateMode, int revision)
            {
            }

            public override void OnBLEConnected(FlicScanWizard wizard, string bdAddr)
            {
            }

            /// <summary>
            /// Registers the new button with the shared adapter and starts connecting. It then
            /// raises DeviceConnected with a null sender, and the device can be null if Devices
            /// does not yet list the button.
            /// </summary>
            public override void OnCompleted(FlicScanWizard wizard, FlicButton button)
            {
                button.SetEventListener(BullseyeDroid.Instance.BullseyeAdapter);
                button.Connect();
								var device = Instance.Devices.FirstOrDefault(d => d.MacAddress == button.BdAddr);
								Instance.DeviceConnected?.Invoke(null, device);
            }

            public override void OnFailed(FlicScanWizard wizard, int flicScanWizardErrorCode)
            {
                // A restart happens before the error is classified, and only while scanning is
                // still wanted and the default Bluetooth adapter is enabled.
                if (Instance.ShouldScan && BluetoothAdapter.DefaultAdapter?.IsEnabled == true)
                {
                    _manager.Value.ScanWizard.Start(this);
                }
                // These codes return right away, with no toast, log entry or ConnectionError
                // event.
                var commonErrors = new List<int>() { 0, 2, 3, 9 };
                if (commonErrors.Contains(flicScanWizardErrorCode))
                {
                    return;
                }
                else if (flicScanWizardErrorCode == 6)
                {
                    Toast.MakeText(_appContext, "Internet Failure... Please try again when connected to a network.", ToastLength.Short).Show();
                }
                else if (flicScanWizardErrorCode == 8 || flicScanWizardErrorCode == 1)
                {
                    Toast.MakeText(_appContext, "Bluetooth Failure... Please check your settings and try again.", ToastLength.Short).Show();
                }
                else 
                {
                    Toast.MakeText(_appContext, "Something is wrong... Please contact support at Lakeview.", ToastLength.Short).Show();
                }
                // Turns known codes into readable names for the log. Other codes are logged as
                // their number, for example 9 would log as "9" if it ever reached here.
                string error = flicScanWizardErrorCode switch
                {
                    4 => "ButtonConnectionTimeout",
                    5 => "ButtonVerifyTimeout",
                    7 => "InvalidButtonResponse",
                    6 => "InternetFailure",
                    8 => "BluetoothError",
                    1 => "BluetoothOff",
                    _ => flicScanWizardErrorCode.ToString(),
                };
                LoggingService.LogException(new DeviceException($"Flic ScanWizard OnFailed Error Code: {error}", null, null));

                // Raised for every code that gets past the early return, after the toast and the
                // log entry.
                Instance.ConnectionError?.Invoke(Instance, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Bridges Flic button callbacks to BullseyeDroid events. Only the click, connect,
        /// connection-failure and disconnect callbacks have bodies.
        /// </summary>
        public class BullseyeButtonAdapter : Java.Lang.Object, FlicButtonAdapter
        {
            private readonly BullseyeDroid _bullseyeDroid;

            public BullseyeButtonAdapter(BullseyeDroid bullseyeDroid)
            {
                _bullseyeDroid = bullseyeDroid;
            }

            public void OnBootCounterUpdated(FlicButton button, int oldValue, int newValue)
            {
            }

            public void OnButtonClickOrHold(FlicButton p0, bool p1, int p2, bool p3, bool p4)
            {
            }

            public void OnButtonSingleOrDoubleClick(FlicButton p0, bool p1, int p2, bool p3, bool p4)
            {
            }

            /// <summary>
            /// At most one event fires per callback. The checks go single click first, then double
            /// click, then hold.
            /// </summary>
            public void OnButtonSingleOrDoubleClickOrHold(FlicButton button, bool wasQueued, int timeDiff, bool isSingleClick, bool isDoubleClick, bool isHold)
            {
                // Drops events that were queued and are older than 10 in timeDiff's units. For
                // example, queued with 12 is dropped, queued with 10 is kept, and events that were
                // not queued are always kept.
                if (IsStale(wasQueued, timeDiff)) return;

                var device = _bullseyeDroid.Devices.FirstOrDefault(d => d.MacAddress == button.BdAddr);
                if (isSingleClick)
                {
                    BullseyeDroid.Instance.ButtonClick?.Invoke(this, device);
                }
                else if (isDoubleClick)
                {
                    BullseyeDroid.Instance.ButtonDoubleClick?.Invoke(this, device);
                }
                else if (isHold)
                {
                    BullseyeDroid.Instance.ButtonHold?.Invoke(this, device);
                }
            }

            public void OnButtonUpOrDown(FlicButton button, bool wasQueued, int timeDiff, bool isUp, bool isDown)
            {
            }

            /// <summary>
            /// An async void handler, so its exceptions are not returned to the library caller.
            /// DeviceConnected fires after the wait even if the device never appeared as connected.
            /// </summary>
            public async void OnConnect(FlicButton button)
            {
                await WaitForKnownDevicesToUpdate(button);
                var device = _bullseyeDroid.Devices.FirstOrDefault(d => d.MacAddress == button.BdAddr);
                BullseyeDroid.Instance.DeviceConnected?.Invoke(this, device);

                // When the level is not yet known, a background task checks every 500 ms for up to
                // 10 tries, about 5 seconds. It raises BatteryStatusUpdated once with the level as
                // a fraction; for example, 65 gives 0.65. The task is not awaited.
                if (button.BatteryLevel == null)
                {
                   Task.Run(async () =>
                    {
                        int attempts = 0;
                        while (attempts < 10)
                        {
                            attempts++;
                            await Task.Delay(500);
                            if (button.BatteryLevel != null)
                            {
                                int batteryLevel = (int)button.BatteryLevel;
                                _bullseyeDroid.BatteryStatusUpdated?.Invoke(this, new BatteryLevelEventArgs(button.BdAddr, batteryLevel / 100d, device));
                                return;
                            }
                        }
                    }).Ignore();
                }
            }

            /// <summary>
            /// Polls Devices every 500 ms for about 3 seconds until this address shows as
            /// Connected, because the library state can lag behind the callback.
            /// </summary>
            private async Task WaitForKnownDevicesToUpdate(FlicButton button)
            {
                var keepTrying = true;
                var started = DateTime.Now;
                while (!BullseyeDroid.Instance.Devices.Any(e => e.Identifier == button.BdAddr && e.ConnectionStatus == DeviceStatusMessage.StatusEnum.Connected) && keepTrying)
                {
                    await Task.Delay(500);
                    keepTrying = DateTime.Now - started < TimeSpan.FromSeconds(3);
                }
            }

            /// <summary>
            /// Connection failure codes are negative. Unlisted codes are logged with their raw
            /// number.
            /// </summary>
            public void OnConnectionFailed(FlicButton button, int status)
            {
                var statusString = status switch
                {
                    -18 => "ButtonCharacteristicDescriptorNotFound",
                    -15 => "ButtonCharacteristicNotFound",
                    -14 => "ButtonServiceNotFound",
                    -17 => "ConfigCharacteristicDescriptorNotFound",
                    -16 => "ConfigCharacteristicNotFound",
                    -4 => "ConnectGattReturnedFalse",
                    -5 => "ConnectGattReturnedNull",
                    -13 => "DeviceNameCharacteristicNotFound",
                    -11 => "GapAndButtonServiceNotFound",
                    -12 => "GapServiceNotFound",
                    -3 => "GattConnectReturnedFalse",
                    -10 => "NoServicesFound",
                    _ => $"Android Bluetooth error {status}"
                };

                // The failure is logged and then reported to listeners as a disconnect.
                LoggingService.LogException(new DeviceException("Bullseye failed to connect with error: " + statusString, button?.BdAddr, button?.Name));
                var device = BullseyeDroid.Instance.Devices.FirstOrDefault(d => d.MacAddress == button.BdAddr);
                BullseyeDroid.Instance.DeviceDisconnected?.Invoke(this, device);
            }

            public void OnDisconnect(FlicButton button, int flicError, bool willReconnect)
            {
                // An error code of 0 is not logged, but DeviceDisconnected is still raised
                // whatever the value of willReconnect.
                if (flicError != 0)
                {
                    var err = flicError switch
                    {
                        4 => "BackendUnreachable",
                        7 => "ButtonIsPrivate",
                        1 => "ConnectionFailed",
                        8 => "CryptographicFailure",
                        13 => "InternetNoResponse",
                        11 => "InvalidButton",
                        6 => "InvalidCredentials",
                        14 => "QuickVerifyTimeout",
                        10 => "Rebonding",
                        12 => "Unknown",
                        2 => "UnknownDataReceived",
                        _ => flicError.ToString()
                    };

                    LoggingService.LogException(new DeviceException("Bullseye disconnected with error: " + err, button?.BdAddr, button?.Name));
                }
                var device = BullseyeDroid.Instance.Devices.FirstOrDefault(d => d.MacAddress == button.BdAddr);
                BullseyeDroid.Instance.DeviceDisconnected?.Invoke(this, device);
            }

            public void OnGotRevision(FlicButton p0, int p1)
            {
            }

            public void OnReadRemoteRssi(FlicButton p0, int rssi, int status)
            {
            }

            public void OnReady(FlicButton p0)
            {
            }

            /// <summary>
            /// Treats an event as stale only when it was queued and timeDiff is over 10.
            /// </summary>
            private bool IsStale(bool queued, int age)
            {
                return queued && age > 10;
            }
        }
    }
}
