// Stand-in for Android.Bluetooth (Mono.Android): the Bluetooth stack. There is no Bluetooth on these
// machines: the manager has no adapter (null, as on a device without Bluetooth), so no device is ever
// found or connected, and its connection state is "disconnected". The GATT objects (services,
// characteristics, descriptors) keep the values the code sets on them; a GATT connection, where one
// is made by a caller, answers every request with "not sent" (false).
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>No Bluetooth adapter is on this machine.</summary>
        public BluetoothAdapter Adapter => null;

        public ProfileState GetConnectionState (BluetoothDevice device, ProfileType profile) => ProfileState.Disconnected;
    }

    [Register ("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        BluetoothAdapter ()
        {
        }

        /// <summary>No Bluetooth adapter is on this machine.</summary>
        public static BluetoothAdapter DefaultAdapter => null;

        public bool IsEnabled => false;

        public State State => State.Off;

        public Android.Bluetooth.LE.BluetoothLeScanner BluetoothLeScanner => null;
    }

    [Register ("android/bluetooth/BluetoothDevice", DoNotGenerateAcw = true)]
    public sealed class BluetoothDevice : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraBondState = "android.bluetooth.device.extra.BOND_STATE";
        public const string ExtraPreviousBondState = "android.bluetooth.device.extra.PREVIOUS_BOND_STATE";

        BluetoothDevice ()
        {
        }

        public string Address { get; private set; }

        public string Name { get; private set; }

        public Bond BondState => Bond.None;

        /// <summary>No Bluetooth here: bonding does not start.</summary>
        public bool CreateBond () => false;

        /// <summary>No Bluetooth here: no connection is made (null, as Android answers when Bluetooth is off).</summary>
        public BluetoothGatt ConnectGatt (Context context, bool autoConnect, BluetoothGattCallback callback, BluetoothTransports transport) => null;
    }

    [Register ("android/bluetooth/BluetoothGatt", DoNotGenerateAcw = true)]
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        readonly List<BluetoothGattService> services = new List<BluetoothGattService> ();

        BluetoothGatt ()
        {
        }

        public IList<BluetoothGattService> Services => services;

        public BluetoothGattService GetService (Java.Util.UUID uuid) => services.FirstOrDefault (s => Equals (s.Uuid, uuid));

        public void Disconnect ()
        {
        }

        public void Close ()
        {
        }

        public bool DiscoverServices () => false;

        public bool RequestMtu (int mtu) => false;

        public bool ReadCharacteristic (BluetoothGattCharacteristic characteristic) => false;

        public bool WriteCharacteristic (BluetoothGattCharacteristic characteristic) => false;

        public bool ReadDescriptor (BluetoothGattDescriptor descriptor) => false;

        public bool WriteDescriptor (BluetoothGattDescriptor descriptor) => false;

        public bool SetCharacteristicNotification (BluetoothGattCharacteristic characteristic, bool enable) => false;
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
        readonly List<BluetoothGattCharacteristic> characteristics = new List<BluetoothGattCharacteristic> ();

        public Java.Util.UUID Uuid { get; }

        public BluetoothGattCharacteristic GetCharacteristic (Java.Util.UUID uuid) => characteristics.FirstOrDefault (c => Equals (c.Uuid, uuid));
    }

    [Register ("android/bluetooth/BluetoothGattCharacteristic", DoNotGenerateAcw = true)]
    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        readonly List<BluetoothGattDescriptor> descriptors = new List<BluetoothGattDescriptor> ();
        byte[] value;

        public Java.Util.UUID Uuid { get; }

        public BluetoothGattService Service { get; internal set; }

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
        internal Java.Util.UUID Uuid { get; }

        byte[] value;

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
