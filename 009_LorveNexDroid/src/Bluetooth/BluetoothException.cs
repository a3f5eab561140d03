/*
 * Message-only exception type that lets Bluetooth code signal failures as its own distinct type.
 */
using System;

namespace LorveNex.Droid.Bluetooth
{
    class BluetoothException : Exception
    {
        public BluetoothException(string message) : base(message)
        {
        }
    }
}
