// Stand-in for Android.Bluetooth.LE (Mono.Android): Bluetooth LE scanning. There is no Bluetooth here
// (the adapter is null, so no scanner is reached); the settings and filters keep what they are built
// with, and a scan callback is only a base for the code's own.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Bluetooth.LE
{
    [Register ("android/bluetooth/le/BluetoothLeScanner", DoNotGenerateAcw = true)]
    public sealed class BluetoothLeScanner : Java.Lang.Object
    {
        BluetoothLeScanner ()
        {
        }

        public void StartScan (IList<ScanFilter> filters, ScanSettings settings, ScanCallback callback)
        {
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
        ScanResult ()
        {
        }

        public BluetoothDevice Device { get; private set; }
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
    }
}
