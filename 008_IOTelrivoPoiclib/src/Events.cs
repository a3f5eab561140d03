/*
 * Event-argument classes that wrap the arguments of the manager listener callbacks, one class per
 * callback shape. Each constructor stores its values as given, with no checks, and exposes them
 * through P0, P1 and so on in the callback's own argument order. StartScanFailedEventArgs is the
 * only one whose property has a setter.
 */
using System;

namespace IO.Telrivo.Poiclib
{
    /// <summary>
    /// Its single int is the value passed to onBluetoothStateChange with JNI signature (I)V.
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
    /// This pairs with onFoundUnknownButton's (Ljava/lang/String;Z)V, so P0 holds the string and P1
    /// the boolean.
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

namespace IO.Telrivo.Poiclib
{
    /// <summary>
    /// Carries the address, rssi, private-mode flag and revision passed to onDiscover, in the same
    /// order.
    /// </summary>
    public class DiscoverEventArgs : EventArgs
    {
        private string p0;
        private int p1;
        private bool p2;
        private int p3;
        public DiscoverEventArgs(string p0, int p1, bool p2, int p3) {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
            this.p3 = p3;
        }
        public string P0 { get { return this.p0; } }
        public int P1 { get { return this.p1; } }
        public bool P2 { get { return this.p2; } }
        public int P3 { get { return this.p3; } }
    }

    /// <summary>
    /// onStartScanFailed returns a boolean to Java; Handled is that value.
    /// </summary>
    public class StartScanFailedEventArgs : EventArgs
    {
        private bool handled;
        public StartScanFailedEventArgs(bool handled) {
            this.handled = handled;
        }
        /// <summary>
        /// The setter lets a handler change the value after construction, so the value read back
        /// reflects the last handler that set it.
        /// </summary>
        public bool Handled { get { return this.handled; } set { this.handled = value; } }
    }
}
