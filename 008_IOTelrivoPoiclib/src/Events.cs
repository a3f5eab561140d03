using System;

namespace IO.Telrivo.Poiclib
{
    /// <summary>
    /// Carries the int passed to onBluetoothStateChange; the value is kept as received, with no
    /// mapping.
    /// </summary>
    public class BluetoothStateChangeEventArgs : EventArgs
    {
        private int p0;
        public BluetoothStateChangeEventArgs(int p0) {
            this.p0 = p0;
        }
        public int P0 { get { return this.p0; } }
    }

    /// <summary>
    /// Carries the string and flag passed to onFoundUnknownButton, in the same order.
    /// </summary>
    public class FoundUnknownButtonEventArgs : EventArgs
    {
        private string p0;
        private bool p1;
        public FoundUnknownButtonEventArgs(string p0, bool p1) {
            this.p0 = p0;
            this.p1 = p1;
        }
        public string P0 { get { return this.p0; } }
        public bool P1 { get { return this.p1; } }
    }
}
