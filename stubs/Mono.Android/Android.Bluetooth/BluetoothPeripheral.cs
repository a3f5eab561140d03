// Not Android's: the host's input to the Bluetooth stand-in (Bluetooth.cs), as a map view's tap is the renderer's. A
// Bluetooth LE device within the phone's reach, played by the host (the example): its address and name, the service
// it advertises, its GATT table, its answers to reads and writes; the descriptors written to it are kept. It may
// notify the phone connected to it of a characteristic's value, and drop that connection.
using System.Collections.Generic;
using Java.Util;

namespace Android.Bluetooth
{
    public abstract class BluetoothPeripheral
    {
        readonly Dictionary<(UUID, UUID, UUID), byte[]> descriptors = new Dictionary<(UUID, UUID, UUID), byte[]> ();

        protected BluetoothPeripheral (string address, string name, UUID advertisedService)
        {
            Address = address;
            Name = name;
            AdvertisedService = advertisedService;
        }

        public string Address { get; }

        public string Name { get; }

        internal UUID AdvertisedService { get; }

        /// <summary>The phone's record of the device, once in reach.</summary>
        internal BluetoothDevice Device { get; set; }

        /// <summary>Whether a phone's app is connected to it.</summary>
        public bool Connected => Device?.Connected == true;

        IList<BluetoothGatt> Connections => Device?.Connections ?? new List<BluetoothGatt> ();

        /// <summary>Its GATT table: each service with its characteristics.</summary>
        protected internal abstract IDictionary<UUID, UUID[]> Services { get; }

        protected internal abstract byte[] Read (UUID service, UUID characteristic);

        protected internal abstract void Write (UUID service, UUID characteristic, byte[] value);

        internal byte[] Descriptor (BluetoothGattDescriptor descriptor)
        {
            lock (descriptors)
                return descriptors.TryGetValue (Key (descriptor), out var value) ? value : null;
        }

        internal void Descriptor (BluetoothGattDescriptor descriptor, byte[] value)
        {
            lock (descriptors)
                descriptors[Key (descriptor)] = value;
        }

        static (UUID, UUID, UUID) Key (BluetoothGattDescriptor descriptor)
            => (descriptor.Characteristic.Service.Uuid, descriptor.Characteristic.Uuid, descriptor.Uuid);

        /// <summary>Comes within the phone's reach: a scan running finds it, and the phone may bond and connect to it.</summary>
        public void ComeInReach () => BluetoothAdapter.DefaultAdapter.Reach (this);

        /// <summary>Sends the characteristic's value to the phone connected to it.</summary>
        protected void Notify (UUID service, UUID characteristic, byte[] value)
        {
            foreach (var connection in Connections)
                connection.Notified (service, characteristic, value);
        }

        /// <summary>Drops its connections (as a reboot does).</summary>
        protected void Drop ()
        {
            foreach (var connection in Connections)
                connection.Disconnect ();
        }
    }
}
