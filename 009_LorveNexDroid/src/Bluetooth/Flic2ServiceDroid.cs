/*
 * Connects the app's device service to the Flic2 Android library. A lazily created Flic2Manager
 * supplies the paired buttons. This object registers itself as the listener on each button it
 * connects and as the scan callback, and it turns library callbacks into IDevice events through
 * ToDevice. Initialize reconnects already-paired buttons once, and StartScan looks for new ones,
 * which OnComplete connects on success. Clicks, double clicks, holds, readiness, disconnects and
 * battery readings are raised as C# events, while failures are only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using PelraRio;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using IO.Telrivo.Flic2libandroid;

namespace LorveNex.Droid.Bluetooth
{
    public class Flic2ServiceDroid : Flic2ButtonListener, IFlic2ScanCallback, IFlicServiceDroid
    {
        public event EventHandler<IDevice> ButtonClick;
        public event EventHandler<IDevice> ButtonDoubleClick;
        public event EventHandler<IDevice> ButtonHold;

        public event EventHandler<IDevice> DeviceConnected;
        public event EventHandler<IDevice> DeviceDisconnected;

        public event EventHandler<BatteryLevelEventArgs> BatteryStatusUpdated;
        public event EventHandler ConnectionError;


        /// <summary>
        /// The manager is created on the first Value access, not in the constructor. The
        /// no-argument Handler inside the factory binds to the Looper of whichever thread reads
        /// Value first, so that first access must happen on a thread with a Looper.
        /// </summary>
        private readonly Lazy<Flic2Manager> _manager;

        public IEnumerable<Device> Devices
        {
            get
            {
                // Yields nothing when the manager has no button list or the list is empty. Because
                // this is an iterator, Buttons is read afresh on each enumeration.
                if (_manager.Value?.Buttons is not {} buttons || !buttons.Any()) yield break;
                
                foreach (var button in buttons)
                {
                    var device = button.ToDevice();
                    yield return device;
                }
            }
        }

        private bool _initialized;

        public Flic2ServiceDroid()
        {
            var appContext = global::Android.App.Application.Context;
            _manager = new Lazy<Flic2Manager>(() => Flic2Manager.InitAndGetInstance(appContext, new Handler()));
        }
        
        public void Connect(IDevice device)
        {
            var button = ButtonForDevice(device);
            // An unknown address and a failed lookup both give null here, so the call does
            // nothing.
            if (button is null) return;

            // The listener is added before connecting so that the ready, click and battery
            // callbacks for this connection reach this object.
            button.AddListener(this);
            button.Connect();
        }
        public void Disconnect(IDevice device)
        {
            var button = ButtonForDevice(device);
            if (button is null) return;

            button.DisconnectOrAbortPendingConnection();
        }
        
        /// <summary>
        /// An address with no paired button is ignored, and any exception from the lazy manager,
        /// the lookup or ForgetButton is swallowed, so this call does not throw.
        /// </summary>
        public void ForgetBullseye(string macAddress)
        {
            try
            {
                Flic2Button button = _manager.Value.GetButtonByBdAddr(macAddress);
                if (button is null) return;
                _manager.Value.ForgetButton(button);
            }
            catch { }
        }
        
        public void ForgetDevice(IDevice device)
        {
            ForgetBullseye(device.MacAddress);
        }
        
        public void Initialize()
        {
            // Only the first call reconnects the buttons already known to the manager. Later calls
            // return at once, and buttons paired afterwards are connected from OnComplete instead.
            if (_initialized) return;

            foreach (var button in _manager.Value.Buttons)
            {
                button.AddListener(this);
                button.Connect();
            }

            _initialized = true;
        }

        public void StartScan()
        {
            _manager.Value.StartScan(this);
        }

        public void StopScan()
        {
            _manager.Value.StopScan();
        }

        /// <summary>
        /// Returns null both when no button has the address and when the lookup throws, so callers
        /// need only a null check.
        /// </summary>
        private Flic2Button ButtonForDevice(IDevice device)
        {
            try
            {
                return _manager.Value.GetButtonByBdAddr(device.MacAddress);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override void OnBatteryLevelUpdated(Flic2Button button, BatteryLevel level)
        {
            // The voltage is recorded under the button's address before the event is raised, so
            // anything reading Voltages from a handler sees the new value.
            Flic2ButtonExtensions.Voltages[button.BdAddr] = level.Voltage;
            BatteryStatusUpdated?.Invoke(this, new BatteryLevelEventArgs(button.BdAddr, level.Voltage, button.ToDevice()));
        }

        public override void OnButtonSingleOrDoubleClickOrHold(
            Flic2Button button, 
            bool wasQueued, 
            bool lastQueued,
            long timestamp, 
            bool isSingleClick, 
            bool isDoubleClick, 
            bool isHold)
        {
            // A queued press is kept only if it is the last one in the queue and its timestamp is
            // at most 10000 behind the button's ReadyTimestamp. For example, ReadyTimestamp 25000
            // and timestamp 12000 give 13000, so that press is dropped.
            if (wasQueued)
            {
                if (!lastQueued) return;

                var diff = button.ReadyTimestamp - timestamp;
                if (diff > 10000) return;
            }

            // A press on a button that ToDevice maps to null is dropped.
            if (button.ToDevice() is not { } device) return;

            // The flags are checked in the order single, double, hold, so at most one event fires
            // per callback.
            if (isSingleClick)
            {
                ButtonClick?.Invoke(this, device);
            }
            else if (isDoubleClick)
            {
                ButtonDoubleClick?.Invoke(this, device);
            }
            else if (isHold)
            {
                ButtonHold?.Invoke(this, device);
            }
        }

        public override void OnConnect(Flic2Button button)
        {
            
        }

        public override void OnDisconnect(Flic2Button button)
        {
            if (button.ToDevice() is not { } device) return;
            DeviceDisconnected?.Invoke(this, device);
        }

        public override void OnNameUpdated(Flic2Button button, string newName)
        {

        }

        /// <summary>
        /// Failures raise no event. They are logged with the library's description and with the raw
        /// code and sub-code as metadata.
        /// </summary>
        public override void OnFailure(Flic2Button button, int errorCode, int subCode)
        {
            var description = Flic2Manager.ErrorCodeToString(errorCode);
            var metaData = new Dictionary<string, string>()
            {
                ["Result"] = errorCode.ToString(),
                ["SubCode"] = subCode.ToString()
            };

            LoggingService.LogException(new DeviceException("Error in Flic2Service.OnFailure: " + description, null, null), null, metaData);
        }

        /// <summary>
        /// DeviceConnected is raised here, once the button reports ready, rather than from
        /// OnConnect.
        /// </summary>
        public override void OnReady(Flic2Button button, long timestamp)
        {
            if (button.ToDevice() is not { } device) return;
            DeviceConnected?.Invoke(this, device);
        }

        public override void OnUnpaired(Flic2Button button)
        {

        }

        public void OnComplete(int result, int subCode, Flic2Button button)
        {
            Console.WriteLine($"ScanCallback.OnReady result: {result}, subcode: {subCode}");

            // A result of 0 means the scan produced a button, which is then connected with this
            // object as its listener.
            if (result == 0)
            {
                button.AddListener(this);
                button.Connect();
            }
            else
            {
                // Results 1 and 4 end without logging. Every other non-zero result is logged with
                // its description, code and sub-code.
                if (result == 1 || result == 4)
                {
                    return;
                }
                
                var description = Flic2Manager.ErrorCodeToString(result);
                var metaData = new Dictionary<string, string>()
                {
                    ["Result"] = result.ToString(),
                    ["SubCode"] = subCode.ToString()
                };

                LoggingService.LogException(new DeviceException("Error in Flic2ServiceDroid.OnComplete: " + description, null, null), null, metaData);
            }
        }

        public void OnConnected()
        {
            
        }

        public void OnDiscovered(string macAddress)
        {

        }

        public void OnDiscoveredAlreadyPairedButton(Flic2Button button)
        {
            
        }
    }
}
