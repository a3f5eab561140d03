using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Bluetooth;
using Java.Util;
using PelraRio;
using PelraRio.Common;
using static PelraRio.Common.TrackerUtils;

namespace LorveNex.Example
{
    /// <summary>
    /// The tracker device, as `button` plays the button: not rebuilt, a plain stand-in the example plays, which the Android
    /// Bluetooth stand-in reaches as Android would. It advertises the tracker service as "AngLR Tracker"; its GATT table is the
    /// services and characteristics the head's Tracker and BluetoothLEDevice name; it answers the device-information reads (the
    /// firmware revision typed, by default the bundled one) and its battery level, keeps the trip start/stop messages written to
    /// it, notifies its activity (a cast, a hook set, a press) as TrackerUtils reads it, and takes a firmware image over SPOTA as
    /// Tracker.UpdateFirmware sends it (kept, less its CRC byte, once checked), then reboots. A restart (a reboot, or a firmware
    /// typed for one in reach) drops its connection.
    /// </summary>
    public sealed partial class AppHost
    {
        static readonly Dictionary<string, TrackerDevice> Trackers = new Dictionary<string, TrackerDevice>();

        /// <summary>The bits of the activity's event (bytes 5 and 6) that ParseAnglingActivityDetail reads as Cast, OnHook and Pin.</summary>
        static readonly Dictionary<string, int> TrackerActivities = new Dictionary<string, int> { ["cast"] = 1 << 1, ["hook"] = 1 << 3, ["press"] = 1 << 5 };

        /// <summary>tracker &lt;address&gt; [firmware]: a tracker comes within reach (shown) | tracker cast|hook|press &lt;address&gt;</summary>
        public async Task<string> Tracker(string first, string second)
        {
            TrackerDevice tracker;
            if (TrackerActivities.TryGetValue(first ?? string.Empty, out var activity))
            {
                tracker = Trackers.GetValueOrDefault(second ?? string.Empty) ?? throw new InvalidOperationException($"no tracker has the address {second}");
                tracker.Activity(activity);
            }
            else if (Trackers.TryGetValue(first ?? throw new ArgumentException("say the tracker's address"), out tracker))
            {
                // One in reach already stays as it is; with a firmware typed, it restarts running it.
                if (second != null)
                    tracker.Restart(second);
            }
            else
            {
                tracker = Trackers[first] = new TrackerDevice(first, second ?? TrackerFirmware.FirmwareName);
                tracker.ComeInReach();
            }
            await Settle(null);
            return tracker + "\n";
        }

        /// <summary>The firmware image the tracker with the address last took over SPOTA (null before one checks out).</summary>
        public byte[] TrackerImage(string address) => Trackers[address].Image;

        sealed class TrackerDevice : BluetoothPeripheral
        {
            static readonly UUID Anglr = Id(ZaldevanServiceUuid), Spota = Id(SpotaService), ActivityDetail = Id(ActivityDetailCharacteristic),
                TripControl = Id(TripControlCharacteristic), FirmwareRevision = Sig(0x2A26), BatteryLevel = Sig(0x2A19),
                MemoryDevice = Id(SPOTA_MEM_DEV_UUID), PatchLength = Id(SPOTA_PATCH_LEN_UUID), PatchData = Id(SPOTA_PATCH_DATA_UUID), ServerStatus = Id(SPOTA_SERV_STATUS_UUID);

            readonly Dictionary<UUID, byte[]> _values = new Dictionary<UUID, byte[]>();
            readonly List<string> _trips = new List<string>();
            MemoryStream _image, _block;
            int _blockLength;

            public byte[] Image { get; private set; }

            public TrackerDevice(string address, string firmware) : base(address, "AngLR Tracker", Anglr)
            {
                Services = new Dictionary<UUID, UUID[]>
                {
                    [Sig(0x180A)] = new[] { Sig(0x2A29), Sig(0x2A24), Sig(0x2A25), FirmwareRevision, Sig(0x2A28) },
                    [Sig(0x180F)] = new[] { BatteryLevel },
                    [Anglr] = new[] { TripControlCharacteristic, TripCountCharacteristic, TripDetailCharacteristic, ActivityControlCharacteristic,
                        ActivityCountCharacteristic, ActivityDetailCharacteristic, DatalogCountCharacteristic, DatalogDetailCharacteristic }.Select(Id).ToArray(),
                    [Spota] = new[] { SPOTA_MEM_DEV_UUID, SPOTA_GPIO_MAP_UUID, SPOTA_MEM_INFO_UUID, SPOTA_PATCH_LEN_UUID, SPOTA_PATCH_DATA_UUID, SPOTA_SERV_STATUS_UUID }
                        .Select(Id).ToArray(),
                };
                foreach (var (characteristic, text) in new[] { (0x2A29, "AngLR"), (0x2A24, "Tracker"), (0x2A25, address.Replace(":", "")), (0x2A26, firmware), (0x2A28, firmware) })
                    _values[Sig(characteristic)] = System.Text.Encoding.UTF8.GetBytes(text);
                _values[BatteryLevel] = new byte[] { 87 };
            }

            static UUID Id(string uuid) => UUID.FromString(uuid);

            /// <summary>A standard service or characteristic, by its 16-bit number.</summary>
            static UUID Sig(int number) => Id($"0000{number:x4}-0000-1000-8000-00805f9b34fb");

            protected override IDictionary<UUID, UUID[]> Services { get; }

            protected override byte[] Read(UUID service, UUID characteristic)
            {
                lock (_values)
                    return _values.GetValueOrDefault(characteristic, Array.Empty<byte>());
            }

            protected override void Write(UUID service, UUID characteristic, byte[] value)
            {
                lock (_values)
                {
                    if (characteristic.Equals(TripControl)) // trip id, then 1 to start or 0 to stop, then the time
                        _trips.Add($"{(value[8] == 1 ? "start" : "stop")} {BitConverter.ToInt64(value, 0)}");
                    else if (characteristic.Equals(MemoryDevice))
                        Command(BitConverter.ToUInt32(value, 0) >> 24);
                    else if (characteristic.Equals(PatchLength))
                        _blockLength = BitConverter.ToUInt16(value, 0);
                    else if (characteristic.Equals(PatchData) && _image != null)
                    {
                        _block.Write(value);
                        if (_block.Length < _blockLength)
                            return;
                        _block.WriteTo(_image);
                        _block.SetLength(0);
                        Status(SpotaStatus.SPOTAR_CMP_OK);
                    }
                    else
                        _values[characteristic] = value;
                }
            }

            /// <summary>A memory-device command of SPOTA (its top byte).</summary>
            void Command(uint command)
            {
                switch (command)
                {
                    case 0x13: // an image into the SPI flash, in blocks of the patch length
                        _image = new MemoryStream();
                        _block = new MemoryStream();
                        Status(SpotaStatus.SPOTAR_IMG_STARTED);
                        break;
                    case 0xFE: // the image's end: its last byte is the XOR of the others
                        var written = _image?.ToArray();
                        var verified = written != null && written.Aggregate(0, (crc, b) => crc ^ b) == 0;
                        if (verified)
                            Image = written[..^1];
                        Status(verified ? SpotaStatus.SPOTAR_CMP_OK : SpotaStatus.SPOTAR_CRC_ERR);
                        break;
                    case 0xFD: // reboot
                        Restart(null);
                        break;
                    case 0xFF: // the update is abandoned
                        _image = null;
                        break;
                }
            }

            /// <summary>Restarts, running the firmware given (else its own): its connection drops.</summary>
            public void Restart(string firmware)
            {
                lock (_values)
                {
                    if (firmware != null)
                        _values[FirmwareRevision] = System.Text.Encoding.UTF8.GetBytes(firmware);
                    _image = null;
                }
                Drop();
            }

            void Status(SpotaStatus status) => Notify(Spota, ServerStatus, new[] { (byte)status });

            /// <summary>Notifies the activity as it happens: the event's bits, the days since 1900 and the second of the day.</summary>
            public void Activity(int bits)
            {
                var now = DateTime.Now;
                var message = new byte[13];
                BitConverter.GetBytes((ushort)bits).CopyTo(message, 5);
                BitConverter.GetBytes((ushort)(now.Date - new DateTime(1900, 1, 1)).Days).CopyTo(message, 7);
                BitConverter.GetBytes((uint)now.TimeOfDay.TotalSeconds).CopyTo(message, 9);
                Notify(Anglr, ActivityDetail, message);
            }

            public override string ToString()
            {
                lock (_values)
                    return $"tracker {Address} ({Name}): {(Connected ? "connected" : "not connected")}, firmware {System.Text.Encoding.UTF8.GetString(_values[FirmwareRevision])}, "
                           + $"battery {_values[BatteryLevel][0]}%, trip messages: {(_trips.Count == 0 ? "none" : string.Join(", ", _trips))}";
            }
        }
    }
}
