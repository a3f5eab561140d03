/*
 * Besides its events, the contract covers scanning, connecting, disconnecting and forgetting
 * devices, and trip start and end notifications keyed by trip id. It also covers tracker firmware
 * updates with progress reporting and fetching button logs as raw bytes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition.Devices;

namespace PelraRio.Common.Providers
{
    /// <summary>
    /// The Bluetooth device layer. Trackers, Flic buttons and Ralvitor units are exposed as
    /// IDevice. Its events report device input, connections, disconnections, discovery and battery
    /// levels.
    /// </summary>
    public interface IDevicesPlugin
    {
        void Initialize();

        Task RestoreState(CancellationToken cancelToken = default);
        /// <summary>
        /// The flag chooses whether an unauthorized state should lead to a permission prompt before
        /// the state is returned.
        /// </summary>
        Task<BluetoothState> GetBluetoothState(bool promptIfUnauthorized);
        bool TrackerConnected { get; }
        bool DeviceIsConnected { get; }

        void TripStarted(long tripId);
        void TripEnded(long tripId);

        void DisconnectAllDevices();

        event EventHandler<IDevice> TrackerClick;
        event EventHandler TrackerCast;
        event EventHandler<IDevice> TrackerOnHook;
        event EventHandler<IDevice> BullseyeClick;
        event EventHandler<IDevice> BullseyeDoubleClick;
        event EventHandler<IDevice> BullseyeHold;
        event EventHandler<BatteryLevelEventArgs> BatteryStatusUpdated;
        /// <summary>
        /// Discovery reports a batch of devices rather than a single one.
        /// </summary>
        event EventHandler<IEnumerable<IDevice>> DeviceDiscovered;
        event EventHandler<IDevice> DeviceConnected;
        /// <summary>
        /// Disconnection uses DeviceEventArgs rather than the bare IDevice that DeviceConnected
        /// carries.
        /// </summary>
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler ConnectionError;

        void ForgetDevice(IDevice device);
        /// <summary>
        /// Flic 1 buttons are forgotten by MAC address string rather than through an IDevice.
        /// </summary>
        void ForgetFlic1(string macAddress);
        void DisconnectDevice(IDevice device);
        void ConnectDevice(IDevice device);
        void ClearDisconnectedDevices();

        void StartScanning();
        void StopScanning();

        IEnumerable<IDevice> Devices { get; }

        /// <summary>
        /// Progress arrives through the callback as a string and two optional long values. The
        /// token cancels the update.
        /// </summary>
        Task UpdateTrackerFirmware(Action<string, long?, long?> progressCallback, CancellationToken cancelToken);
        Task<byte[]> GetFlicLogs(string metadata);
    }
}
