// Stand-in for Android.Bluetooth.LE (Mono.Android): Bluetooth LE scanning. A scan keeps its callback and
// filters, and reports on the stack's callback thread each device in reach (see Bluetooth.cs)
// that advertises a service a filter names (any device, with no filters): those in reach when it starts, and
// those that come within reach while it runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Bluetooth.LE
{
    [Register ("android/bluetooth/le/BluetoothLeScanner", DoNotGenerateAcw = true)]
    public sealed class BluetoothLeScanner : Java.Lang.Object
    {
        readonly List<(IList<ScanFilter> filters, ScanCallback callback)> scans = new List<(IList<ScanFilter>, ScanCallback)> ();

        internal BluetoothLeScanner ()
        {
        }

        /// <summary>
        /// The settings argument is ignored here, so every scan behaves the same whatever its
        /// ScanMode; on Android the mode sets how often and how long the radio listens.
        /// </summary>
        public void StartScan (IList<ScanFilter> filters, ScanSettings settings, ScanCallback callback)
        {
            filters = filters?.ToList () ?? new List<ScanFilter> ();
            lock (scans)
                scans.Add ((filters, callback));
            // Devices already in reach are reported at once when the scan starts, in addition to
            // any found later.
            foreach (var device in BluetoothAdapter.DefaultAdapter.InReach)
                Report (filters, callback, device);
        }

        /// <summary>A device came within reach: the scans running that match it report it.</summary>
        internal void Found (BluetoothDevice device)
        {
            lock (scans)
                foreach (var (filters, callback) in scans)
                    Report (filters, callback, device);
        }

        static void Report (IList<ScanFilter> filters, ScanCallback callback, BluetoothDevice device)
        {
            if (filters.Count == 0 || filters.Any (f => f.ServiceUuid == null || Equals (f.ServiceUuid.Uuid, device.Peripheral.AdvertisedService)))
                BluetoothAdapter.Post (() => callback.OnScanResult (ScanCallbackType.AllMatches, new ScanResult (device)));
        }
    }

    [Register ("android/bluetooth/le/ScanCallback", DoNotGenerateAcw = true)]
    public abstract class ScanCallback : Java.Lang.Object
    {
        protected ScanCallback ()
        {
        }

        public virtual void OnScanResult (ScanCallbackType callbackType, ScanResult result)
        {
        }
    }

    [Register ("android/bluetooth/le/ScanResult", DoNotGenerateAcw = true)]
    public sealed class ScanResult : Java.Lang.Object
    {
        internal ScanResult (BluetoothDevice device)
        {
            Device = device;
        }

        public BluetoothDevice Device { get; }
    }

    [Register ("android/bluetooth/le/ScanSettings", DoNotGenerateAcw = true)]
    public sealed class ScanSettings : Java.Lang.Object
    {
        ScanSettings (ScanMode mode)
        {
            ScanMode = mode;
        }

        internal ScanMode ScanMode { get; }

        [Register ("android/bluetooth/le/ScanSettings$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            ScanMode mode = ScanMode.LowPower;

            public Builder SetScanMode (ScanMode scanMode)
            {
                mode = scanMode;
                return this;
            }

            public ScanSettings Build () => new ScanSettings (mode);
        }
    }

    [Register ("android/bluetooth/le/ScanFilter", DoNotGenerateAcw = true)]
    public sealed class ScanFilter : Java.Lang.Object
    {
        ScanFilter (ParcelUuid serviceUuid)
        {
            ServiceUuid = serviceUuid;
        }

        internal ParcelUuid ServiceUuid { get; }

        [Register ("android/bluetooth/le/ScanFilter$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            ParcelUuid serviceUuid;

            public Builder SetServiceUuid (ParcelUuid serviceUuid)
            {
                this.serviceUuid = serviceUuid;
                return this;
            }

            public ScanFilter Build () => new ScanFilter (serviceUuid);
        }
    }

    public enum ScanMode
    {
        LowPower = 0,
        LowLatency = 2,
    }

    public enum ScanCallbackType
    {
        AllMatches = 1,
    }
}
