// Stand-in for Android.Bluetooth (Mono.Android): the Bluetooth stack, with an adapter that is on. Android is not
// on these machines, so the devices it reaches are those the host brings within reach (BluetoothPeripheral, which
// the example plays); with them it does what Android does: its LE scanner finds them, a device bonds and unbonds
// (the bond state changes are broadcast to the receivers registered for them), a GATT connection discovers the
// device's table, reads and writes its characteristics and descriptors, negotiates the MTU, passes on the
// notifications the app enabled, and ends. The answers come on the stack's own callback thread, one after another,
// as Android's binder thread brings them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;
using Android.Runtime;

namespace Android.Bluetooth
{
    [Register ("android/bluetooth/BluetoothManager", DoNotGenerateAcw = true)]
    public sealed class BluetoothManager : Java.Lang.Object
    {
        internal static BluetoothManager Instance { get; } = new BluetoothManager ();

        BluetoothManager ()
        {
        }

        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

        public ProfileState GetConnectionState (BluetoothDevice device, ProfileType profile)
            => device.Connected ? ProfileState.Connected : ProfileState.Disconnected;
    }

    [Register ("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        static readonly BlockingCollection<Action> callbacks = new BlockingCollection<Action> ();
        readonly List<BluetoothDevice> inReach = new List<BluetoothDevice> ();

        BluetoothAdapter ()
        {
            new Thread (() => {
                foreach (var callback in callbacks.GetConsumingEnumerable ()) {
                    try {
                        callback ();
                    } catch (Exception e) {
                        // Uncaught in the app's callback, as on a device: the process is told; the stack goes on.
                        ThreadPool.QueueUserWorkItem (_ => ExceptionDispatchInfo.Capture (e).Throw ());
                    }
                }
            }) { IsBackground = true, Name = "Binder:bluetooth" }.Start ();
        }

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter ();

        public bool IsEnabled => true;

        public State State => State.On;

        public Android.Bluetooth.LE.BluetoothLeScanner BluetoothLeScanner { get; } = new Android.Bluetooth.LE.BluetoothLeScanner ();

        /// <summary>The devices in reach (a copy).</summary>
        internal IList<BluetoothDevice> InReach {
            get {
                lock (inReach)
                    return inReach.ToList ();
            }
        }

        /// <summary>Runs the answer on the stack's callback thread, after those before it.</summary>
        internal static void Post (Action answer) => callbacks.Add (answer);

        /// <summary>The peripheral comes within reach (one at an address already known is that device again): the scans running find it.</summary>
        internal void Reach (BluetoothPeripheral peripheral)
        {
            BluetoothDevice device;
            lock (inReach) {
                device = inReach.FirstOrDefault (d => d.Address == peripheral.Address);
                if (device == null)
                    inReach.Add (device = new BluetoothDevice (peripheral.Address));
                device.Peripheral = peripheral;
                peripheral.Device = device;
            }
            BluetoothLeScanner.Found (device);
        }
    }

    [Register ("android/bluetooth/BluetoothDevice", DoNotGenerateAcw = true)]
    public sealed class BluetoothDevice : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraBondState = "android.bluetooth.device.extra.BOND_STATE";
        public const string ExtraPreviousBondState = "android.bluetooth.device.extra.PREVIOUS_BOND_STATE";

        readonly List<BluetoothGatt> connections = new List<BluetoothGatt> ();

        internal BluetoothDevice (string address)
        {
            Address = address;
        }

        public string Address { get; }

        public string Name => Peripheral.Name;

        internal BluetoothPeripheral Peripheral { get; set; }

        public Bond BondState { get; private set; } = Bond.None;

        internal IList<BluetoothGatt> Connections {
            get {
                lock (connections)
                    return connections.ToList ();
            }
        }

        internal bool Connected => Connections.Any (c => c.Connected);

        /// <summary>Starts bonding: the bond state goes through Bonding to Bonded, each change broadcast.</summary>
        public bool CreateBond ()
        {
            if (BondState != Bond.None)
                return false;
            BluetoothAdapter.Post (() => ChangeBond (Bond.Bonding));
            BluetoothAdapter.Post (() => ChangeBond (Bond.Bonded));
            return true;
        }

        /// <summary>Android's hidden call (reached through Java reflection): the bond is removed, and the change broadcast.</summary>
        [Register ("removeBond", "()Z", "")]
        bool RemoveBond ()
        {
            if (BondState != Bond.Bonded)
                return false;
            BluetoothAdapter.Post (() => ChangeBond (Bond.None));
            return true;
        }

        void ChangeBond (Bond state)
        {
            var intent = new Intent (ActionBondStateChanged).PutExtra (ExtraDevice, this)
                .PutExtra (ExtraPreviousBondState, (int) BondState).PutExtra (ExtraBondState, (int) state);
            BondState = state;
            Context.Broadcast (intent);
        }

        /// <summary>A direct connection: the device answers it (it is in reach), reported on the callback.</summary>
        public BluetoothGatt ConnectGatt (Context context, bool autoConnect, BluetoothGattCallback callback, BluetoothTransports transport)
        {
            var gatt = new BluetoothGatt (this, callback);
            lock (connections)
                connections.Add (gatt);
            BluetoothAdapter.Post (() => gatt.ChangeState (true));
            return gatt;
        }

        internal void Closed (BluetoothGatt gatt)
        {
            lock (connections)
                connections.Remove (gatt);
        }
    }

    [Register ("android/bluetooth/BluetoothGatt", DoNotGenerateAcw = true)]
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        const int MaxMtu = 517;
        readonly BluetoothDevice device;
        readonly BluetoothGattCallback callback;
        readonly List<BluetoothGattService> services = new List<BluetoothGattService> ();
        readonly HashSet<BluetoothGattCharacteristic> notifying = new HashSet<BluetoothGattCharacteristic> ();
        bool closed;

        internal BluetoothGatt (BluetoothDevice device, BluetoothGattCallback callback)
        {
            this.device = device;
            this.callback = callback;
        }

        internal bool Connected { get; private set; }

        public IList<BluetoothGattService> Services => services;

        public BluetoothGattService GetService (Java.Util.UUID uuid) => services.FirstOrDefault (s => Equals (s.Uuid, uuid));

        /// <summary>On the callback thread: the link is made or ends; a closed client hears nothing more.</summary>
        internal void ChangeState (bool connected)
        {
            if (closed || Connected == connected)
                return;
            Connected = connected;
            callback.OnConnectionStateChange (this, GattStatus.Success, connected ? ProfileState.Connected : ProfileState.Disconnected);
        }

        public void Disconnect ()
        {
            if (Connected)
                BluetoothAdapter.Post (() => ChangeState (false));
        }

        /// <summary>Ends the client: no more callbacks, and the link goes with it.</summary>
        public void Close ()
        {
            closed = true;
            Connected = false;
            device.Closed (this);
        }

        /// <summary>A request of the connected client: sent (true), and answered on the callback thread unless the link ends first.</summary>
        bool Send (Action answer)
        {
            if (!Connected)
                return false;
            BluetoothAdapter.Post (() => {
                if (Connected && !closed)
                    answer ();
            });
            return true;
        }

        public bool DiscoverServices () => Send (() => {
            services.Clear ();
            foreach (var table in device.Peripheral.Services)
                services.Add (new BluetoothGattService (table.Key, table.Value));
            callback.OnServicesDiscovered (this, GattStatus.Success);
        });

        public bool RequestMtu (int mtu) => Send (() => callback.OnMtuChanged (this, Math.Min (mtu, MaxMtu), GattStatus.Success));

        public bool ReadCharacteristic (BluetoothGattCharacteristic characteristic) => Send (() => {
            characteristic.SetValue (device.Peripheral.Read (characteristic.Service.Uuid, characteristic.Uuid));
            callback.OnCharacteristicRead (this, characteristic, GattStatus.Success);
        });

        public bool WriteCharacteristic (BluetoothGattCharacteristic characteristic)
        {
            var value = characteristic.GetValue ()?.ToArray ();
            // What the device does on the write (a notification, dropping the link) comes after the write's answer.
            return Send (() => {
                device.Peripheral.Write (characteristic.Service.Uuid, characteristic.Uuid, value);
                callback.OnCharacteristicWrite (this, characteristic, GattStatus.Success);
            });
        }

        public bool ReadDescriptor (BluetoothGattDescriptor descriptor) => Send (() => {
            descriptor.SetValue (device.Peripheral.Descriptor (descriptor));
            callback.OnDescriptorRead (this, descriptor, GattStatus.Success);
        });

        public bool WriteDescriptor (BluetoothGattDescriptor descriptor)
        {
            var value = descriptor.GetValue ()?.ToArray ();
            return Send (() => {
                device.Peripheral.Descriptor (descriptor, value);
                callback.OnDescriptorWrite (this, descriptor, GattStatus.Success);
            });
        }

        /// <summary>Whether this client passes on the characteristic's notifications (the device is not asked).</summary>
        public bool SetCharacteristicNotification (BluetoothGattCharacteristic characteristic, bool enable)
        {
            lock (notifying) {
                if (enable)
                    notifying.Add (characteristic);
                else
                    notifying.Remove (characteristic);
            }
            return true;
        }

        /// <summary>The device notifies a characteristic's new value: passed on where the app enabled it.</summary>
        internal void Notified (Java.Util.UUID service, Java.Util.UUID uuid, byte[] value) => Send (() => {
            var characteristic = GetService (service)?.GetCharacteristic (uuid);
            bool enabled;
            lock (notifying)
                enabled = characteristic != null && notifying.Contains (characteristic);
            if (!enabled)
                return;
            characteristic.SetValue (value);
            callback.OnCharacteristicChanged (this, characteristic);
        });
    }

    [Register ("android/bluetooth/BluetoothGattCallback", DoNotGenerateAcw = true)]
    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        protected BluetoothGattCallback ()
        {
        }

        public virtual void OnConnectionStateChange (BluetoothGatt gatt, GattStatus status, ProfileState newState)
        {
        }

        public virtual void OnServicesDiscovered (BluetoothGatt gatt, GattStatus status)
        {
        }

        public virtual void OnCharacteristicRead (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
        }

        public virtual void OnCharacteristicWrite (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
        }

        public virtual void OnCharacteristicChanged (BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
        }

        public virtual void OnDescriptorRead (BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
        }

        public virtual void OnDescriptorWrite (BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
        {
        }

        public virtual void OnMtuChanged (BluetoothGatt gatt, int mtu, GattStatus status)
        {
        }
    }

    [Register ("android/bluetooth/BluetoothGattService", DoNotGenerateAcw = true)]
    public class BluetoothGattService : Java.Lang.Object
    {
        readonly List<BluetoothGattCharacteristic> characteristics;

        internal BluetoothGattService (Java.Util.UUID uuid, IEnumerable<Java.Util.UUID> characteristics)
        {
            Uuid = uuid;
            this.characteristics = characteristics.Select (c => new BluetoothGattCharacteristic (c, this)).ToList ();
        }

        public Java.Util.UUID Uuid { get; }

        public BluetoothGattCharacteristic GetCharacteristic (Java.Util.UUID uuid) => characteristics.FirstOrDefault (c => Equals (c.Uuid, uuid));
    }

    [Register ("android/bluetooth/BluetoothGattCharacteristic", DoNotGenerateAcw = true)]
    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        /// <summary>The client characteristic configuration descriptor each characteristic of a device's table has here.</summary>
        internal static readonly Java.Util.UUID ClientConfiguration = Java.Util.UUID.FromString ("00002902-0000-1000-8000-00805f9b34fb");

        readonly List<BluetoothGattDescriptor> descriptors;
        byte[] value;

        internal BluetoothGattCharacteristic (Java.Util.UUID uuid, BluetoothGattService service)
        {
            Uuid = uuid;
            Service = service;
            descriptors = new List<BluetoothGattDescriptor> { new BluetoothGattDescriptor (ClientConfiguration, this) };
        }

        public Java.Util.UUID Uuid { get; }

        public BluetoothGattService Service { get; }

        public GattWriteType WriteType { get; set; } = GattWriteType.Default;

        public BluetoothGattDescriptor GetDescriptor (Java.Util.UUID uuid) => descriptors.FirstOrDefault (d => Equals (d.Uuid, uuid));

        public byte[] GetValue () => value;

        public bool SetValue (byte[] value)
        {
            this.value = value;
            return true;
        }

        /// <summary>The value from the offset as UTF-8 text; null when there is no value, as Android answers.</summary>
        public string GetStringValue (int offset)
        {
            if (value == null || offset > value.Length)
                return null;
            return System.Text.Encoding.UTF8.GetString (value, offset, value.Length - offset);
        }

        /// <summary>Stores the integer little-endian in the format's width at the offset, as Android does.</summary>
        public bool SetValue (int value, GattFormat formatType, int offset)
        {
            var size = (int) formatType & 0xF;
            var needed = offset + size;
            if (this.value == null || this.value.Length < needed)
                Array.Resize (ref this.value, needed);
            for (int i = 0; i < size; i++)
                this.value[offset + i] = (byte) (value >> (8 * i));
            return true;
        }

        /// <summary>Reads the integer little-endian in the format's width at the offset; null when the value is too short, as Android answers.</summary>
        public Java.Lang.Integer GetIntValue (GattFormat formatType, int offset)
        {
            var size = (int) formatType & 0xF;
            if (value == null || offset + size > value.Length)
                return null;
            long result = 0;
            for (int i = 0; i < size; i++)
                result |= (long) value[offset + i] << (8 * i);
            var signed = ((int) formatType & 0x20) != 0;
            if (signed && size < 4 && (result & (1L << (size * 8 - 1))) != 0)
                result -= 1L << (size * 8);
            return new Java.Lang.Integer ((int) result);
        }
    }

    [Register ("android/bluetooth/BluetoothGattDescriptor", DoNotGenerateAcw = true)]
    public class BluetoothGattDescriptor : Java.Lang.Object
    {
        byte[] value;

        internal BluetoothGattDescriptor (Java.Util.UUID uuid, BluetoothGattCharacteristic characteristic)
        {
            Uuid = uuid;
            Characteristic = characteristic;
        }

        internal Java.Util.UUID Uuid { get; }

        internal BluetoothGattCharacteristic Characteristic { get; }

        internal byte[] GetValue () => value;

        public bool SetValue (byte[] value)
        {
            this.value = value;
            return true;
        }

        public static IList<byte> EnableNotificationValue { get; } = Array.AsReadOnly (new byte[] { 0x01, 0x00 });
    }

    public enum GattStatus
    {
        Success = 0,
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connected = 2,
    }

    public enum ProfileType
    {
        Gatt = 7,
    }

    public enum Bond
    {
        None = 10,
        Bonding = 11,
        Bonded = 12,
    }

    public enum State
    {
        Off = 10,
        TurningOn = 11,
        On = 12,
        TurningOff = 13,
    }

    public enum BluetoothTransports
    {
        Le = 2,
    }

    public enum GattFormat
    {
        Uint8 = 17,
        Uint16 = 18,
        Uint32 = 20,
    }

    public enum GattWriteType
    {
        NoResponse = 1,
        Default = 2,
    }
}
