/*
 * Exception that carries the GATT status of a failed Bluetooth operation, or null when no status
 * was reported.
 */
using Android.Bluetooth;
using System;

namespace LorveNex.Droid.Bluetooth
{
    public class BluetoothGattException : Exception
    {
        public GattStatus? Status { get; private set; }

        public BluetoothGattException(GattStatus? status)
            : base(status?.ToString())
        {
            Status = status;
        }
    }
}
