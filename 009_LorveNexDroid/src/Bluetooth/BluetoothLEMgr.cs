/*
 * Scans for nearby BLE devices that advertise any of the given service UUIDs and reports each
 * device once per scan through DeviceDiscovered. StartScanning clears the seen list and passes the
 * instance itself as the scan callback, so Android delivers results to OnScanResult, which drops
 * repeated addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Application = Android.App.Application;
using Android.Content;
using Android.Runtime;
using Android.OS;

namespace LorveNex.Droid.Bluetooth
{
    public class BluetoothLEMgr : ScanCallback
    {
        /// <summary>
        /// Each is re-read from the application context on access and becomes null when the
        /// service, adapter or scanner is unavailable; the scanner is null while Bluetooth is off.
        /// </summary>
        private BluetoothManager _manager => (BluetoothManager)Application.Context.GetSystemService(Context.BluetoothService);
        private BluetoothAdapter _adapter => _manager?.Adapter;
        private BluetoothLeScanner _scanner => _adapter?.BluetoothLeScanner;
        private bool _isScanning = false;
        private List<BluetoothDevice> _discoveredDevices = new List<BluetoothDevice>();
        public event EventHandler<BluetoothDevice> DeviceDiscovered;

        /// <summary>
        /// Built once for all instances, using the most aggressive scan mode.
        /// </summary>
        private static readonly ScanSettings _scanSettings = new ScanSettings.Builder().SetScanMode(ScanMode.LowLatency).Build();

        /// <summary>
        /// Only checks that the hardware supports LE; it does not check that Bluetooth is on.
        /// </summary>
        public bool Initialize()
        {
            Context context = Application.Context;

            if (!context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureBluetoothLe))
            {
                // Bluetooth LE not supported
                return false;
            }

            return true;
        }

        public void StartScanning(params ParcelUuid[] serviceUuids)
        {
            if (_isScanning) return;            
            var scanner = _scanner;
            if (scanner == null) return;
            _isScanning = true;
            _discoveredDevices.Clear();

            // One filter per UUID, and a result matching any one is reported; with no UUIDs the
            // list is empty and every advertising device is reported.
            List<ScanFilter> scanFilters = serviceUuids.Select(f => new ScanFilter.Builder().SetServiceUuid(f).Build()).ToList();

            // When the adapter or scanner is unavailable, nothing starts and _isScanning stays
            // false.
            scanner.StartScan(scanFilters, _scanSettings, this);
        }

        public override void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
        {
            // Devices are matched by address, so a device seen again during the same scan is not
            // reported twice.
            if (_discoveredDevices.Any(t => t.Address == result.Device.Address)) return;

            _discoveredDevices.Add(result.Device);

            DeviceDiscovered?.Invoke(this, result.Device);
        }

    }
}
