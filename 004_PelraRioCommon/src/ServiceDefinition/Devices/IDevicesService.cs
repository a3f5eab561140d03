/*
 * Contract for the service that handles paired Bluetooth devices. It starts the service, reports
 * Bluetooth state, scans for devices, and connects, disconnects and forgets them. It also restores
 * saved state, raises BullseyeHeld for a held waypoint mark, and fetches or uploads device logs.
 */
using PelraRio.Common.Models.EventArgs;
using PelraRio.Common.Providers;
using MvvmCross.Plugin.Location;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


namespace PelraRio.Common.ServiceDefinition.Devices
{
    public interface IDevicesService
    {
        void StartService();

        /// <summary>
        /// promptIfUnauthorized lets the caller decide whether asking for permission is allowed.
        /// </summary>
        Task<BluetoothState> GetBluetoothState(bool promptIfUnauthorized);

        bool DeviceIsConnected { get; }

        bool TrackerIsConnected { get; }

        /// <summary>
        /// The token defaults to none, so callers can leave it out.
        /// </summary>
        Task RestoreState(CancellationToken cancelToken = default(CancellationToken));

        void StartScanning();

        void StopScanning();

        void ConnectToKnownDevices();

        bool PairingDevices { get; set; }

        bool IgnoreClicks { get; set; }

        Task<List<IDevice>> GetCurrentDevices();

        void ClearDisconnectedDevices();

        void DisconnectDevice(IDevice device);

        void ForgetDevice(IDevice device);

        /// <summary>
        /// Takes a MAC address rather than an IDevice.
        /// </summary>
        void ForgetFlic1(string macAddress);

        void ConnectDevice(IDevice device);

        event System.EventHandler<BullseyeWaypointMarkedEventArgs> BullseyeHeld;

        Task<byte[]> GetFlicLogs(string metadata);

        Task<ServiceResult> UploadDeviceLogs(CancellationToken cancelToken = default(CancellationToken));

    }
}
