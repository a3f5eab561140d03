/*
 * Drives one Android BLE fishing tracker over GATT: bonding and connecting, reading device info,
 * starting and stopping trips, raising events from activity notifications, and streaming a
 * firmware image over SUOTA. ConnectAsync must finish first, since it discovers services and
 * enables the notifications the rest depends on. OnCharacteristicChanged is the single inbound
 * path: activity notifications become the Cast, HookSet and ButtonClick events, battery
 * notifications refresh LastKnownBatteryLevel, and SUOTA status bytes complete _spotaStatusTcs.
 * UpdateFirmware relies on that last path by replacing the completion source before each write
 * whose reply it awaits.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Android.Bluetooth;
using Java.Util;

using static PelraRio.Common.TrackerUtils;
using System.Runtime.ExceptionServices;
using Nito.AsyncEx;
using PelraRio;
using PelraRio.Common;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Models.Messages;

namespace LorveNex.Droid.Bluetooth
{
    public class Tracker : BluetoothLEDevice
    {
        public static readonly UUID AnglrService = UUID.FromString("3958ABC0-0000-1000-8000-00805F9B00D2");
        /// <summary>
        /// Raised from OnCharacteristicChanged when an activity-detail notification parses to the
        /// matching single flag.
        /// </summary>
        public event EventHandler ButtonClick;
        public event EventHandler Cast;
        public event EventHandler HookSet;

        /// <summary>
        /// Filled by UpdateDeviceInfo at the end of ConnectAsync; a property stays null when its
        /// characteristic read yields nothing.
        /// </summary>
        public string ManufacturerName { get; private set; }
        public string ModelNumber { get; private set; }
        public string FirmwareRevision { get; private set; }
        public string SerialNumber { get; private set; }
        public long? CurrentTripId { get; private set; }
        public int? LastKnownBatteryLevel { get; private set; }


        #region Characteristics
        static readonly UUID ActivityDetailCharacteristic = UUID.FromString("3958ABE8-0000-1000-8000-00805F9B00D2");
        static readonly UUID TripControlCharacteristic = UUID.FromString("3958ABD0-0000-1000-8000-00805F9B00D2");
        #endregion

        #region extras
        static readonly UUID TripCountCharacteristic = UUID.FromString("3958ABD4-0000-1000-8000-00805F9B00D2");
        static readonly UUID TripDetailCharacteristic = UUID.FromString("3958ABD8-0000-1000-8000-00805F9B00D2");
        static readonly UUID ActivityControlCharacteristic = UUID.FromString("3958ABE0-0000-1000-8000-00805F9B00D2");
        static readonly UUID ActivityCountCharacteristic = UUID.FromString("3958ABE4-0000-1000-8000-00805F9B00D2");
        static readonly UUID DatalogCountCharacteristic = UUID.FromString("3958ABF0-0000-1000-8000-00805F9B00D2");
        static readonly UUID DatalogDetailCharacteristic = UUID.FromString("3958ABF4-0000-1000-8000-00805F9B00D2");
        #endregion

        /// <summary>
        /// SUOTA service and its characteristics, used only by UpdateFirmware; the 0x2902 UUID is
        /// the standard Client Characteristic Configuration descriptor.
        /// </summary>
        static readonly UUID SpotaService = UUID.FromString("0000fef5-0000-1000-8000-00805f9b34fb");
        static readonly UUID SPOTA_MEM_DEV_UUID = UUID.FromString("8082caa8-41a6-4021-91c6-56f9b954cc34");
        static readonly UUID SPOTA_GPIO_MAP_UUID = UUID.FromString("724249f0-5eC3-4b5f-8804-42345af08651");
        static readonly UUID SPOTA_MEM_INFO_UUID = UUID.FromString("6c53db25-47a1-45fe-a022-7c92fb334fd4");
        static readonly UUID SPOTA_PATCH_LEN_UUID = UUID.FromString("9d84b9a3-000c-49d8-9183-855b673fda31");
        static readonly UUID SPOTA_PATCH_DATA_UUID = UUID.FromString("457871e8-d516-4ca1-9116-57d0b17b9cb2");
        static readonly UUID SPOTA_SERV_STATUS_UUID = UUID.FromString("5f78df94-798c-46f5-990a-b3eb6a065c88");
        static readonly UUID SPOTA_CCCD_UUID = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");

        public Tracker(BluetoothDevice device) : base(device)
        {
            // A device whose name is not exactly the expected tracker name is rejected here, so
            // every Tracker instance passed this name check.
            if (!IsDeviceATracker(device.Name)) throw new ArgumentException("Device " + device.Name + " is not a Tracker", nameof(device));
        }

        public override async Task ConnectAsync(CancellationToken cancelToken)
        {
            // An existing bond is removed first, so every connect goes through a fresh bond.
            if (IsBonded()) await Unbond(cancelToken);

            // Bond failures are swallowed and retried with no delay. The loop ends once the
            // device reports bonded, or when the token is cancelled.
            while (!IsBonded())
            {
                cancelToken.ThrowIfCancellationRequested();
                try
                {
                    await Bond(cancelToken);
                }
                catch (Exception)
                {
                    //ignore it and attempt again
                }
            }

            // Services must be discovered before any characteristic can be found by UUID, so the
            // notification setup and info reads follow the discovery step.
            await base.ConnectAsync(cancelToken);
            await DiscoverServices(cancelToken);
            await EnableNotifications(cancelToken);
            await UpdateDeviceInfo(cancelToken);
        }

        private async Task UpdateDeviceInfo(CancellationToken cancelToken)
        {
            var manufacturerNameChar = await ReadCharacteristic(DeviceInfoService, ManufacturerNameCharacteristic, cancelToken);
            ManufacturerName = manufacturerNameChar?.GetStringValue(0) ?? null;

            var modelNumberChar = await ReadCharacteristic(DeviceInfoService, ModelNumberCharacteristic, cancelToken);
            ModelNumber = modelNumberChar?.GetStringValue(0) ?? null;

            var firmwareRevisionChar = await ReadCharacteristic(DeviceInfoService, FirmwareRevisionCharacteristic, cancelToken);
            FirmwareRevision = firmwareRevisionChar?.GetStringValue(0) ?? null;

            // The serial is the MAC address without colons, e.g. AA:BB:CC:DD:EE:FF becomes
            // AABBCCDDEEFF.
            SerialNumber = _device.Address.Replace(":", "");

            var batteryLevelChar = await ReadCharacteristic(BatteryService, BatteryLevelCharacteristic, cancelToken);
            // The battery characteristic is read as one unsigned byte at offset 0; a missing
            // characteristic leaves the level null.
            LastKnownBatteryLevel = batteryLevelChar?.GetIntValue(GattFormat.Uint8, 0)?.ByteValue() ?? null;
        }

        public Task<bool> StartTrip(long tripId, CancellationToken cancelToken)
        {
            var payload = BuildStartTripMessage(tripId);
            // CurrentTripId is set before the write completes, so it holds the new id even when
            // the write reports false.
            CurrentTripId = tripId;

            return WriteCharacteristic(AnglrService,
                                       TripControlCharacteristic,
                                       payload,
                                       cancelToken);
        }

        public Task<bool> StopTrip(long? tripId, CancellationToken cancelToken)
        {
            if (tripId != null) CurrentTripId = tripId;
            // A null argument falls back to the trip recorded by StartTrip; with neither, nothing
            // is written and false is returned. CurrentTripId is not cleared after stopping.
            if (CurrentTripId == null) return Task.FromResult(false);

            var payload = BuildStopTripMessage(CurrentTripId.Value);

            return WriteCharacteristic(AnglrService,
                                       TripControlCharacteristic,
                                       payload,
                                       cancelToken);
        }

        private TaskCompletionSource<SpotaStatus> _spotaStatusTcs;

        public async Task UpdateFirmware(Stream firmware, Action<string, long?, long?> progressCallback, CancellationToken cancelToken)
        {
            if (firmware == null) throw new ArgumentNullException(nameof(firmware));

            try
            {
                // The callback receives a stage label plus bytes sent and total bytes; both counts
                // are null outside the transmit stage.
                progressCallback?.Invoke("Initializing...", null, null);

                //first negotiate a bigger MTU size
                await RequestMtu(123, cancelToken);

                //packet size is the MTU - 3 (op code, two more bytes for sending length)
                var packetSize = Mtu - 3;

                //we send in chunks of 8 packets because that feels good
                short blockSize = (short)(packetSize * 8);

                // The source must exist before notifications are enabled and the first SUOTA
                // command is written, or a status arriving early would have nothing to complete.
                _spotaStatusTcs = new TaskCompletionSource<SpotaStatus>();
                await EnableSuotaNotifications(cancelToken);

                #region setting up SUOTA server
                //prepare for download of a new image by SUOTA server
                var memDevVal = 0x13 << 24; //sets the memory device to SPI flash

                await WriteCharacteristic(SpotaService, SPOTA_MEM_DEV_UUID, (memDevVal), cancelToken);

                //wait for notification that server is ready
                var spotaStatus = await _spotaStatusTcs.Task.WaitAsync(cancelToken);
                // The image start is accepted only on SPOTAR_IMG_STARTED; any other status aborts
                // through the catch block.
                if (spotaStatus != SpotaStatus.SPOTAR_IMG_STARTED) throw new BluetoothException($"Firmware update failed to start: {spotaStatus:x}");

                //set the GPIO mapping
                int spiGpioMap = 0x05060300;
                await WriteCharacteristic(SpotaService, SPOTA_GPIO_MAP_UUID, spiGpioMap, cancelToken);
                #endregion

                //send the firmware in blocks
                byte crc = Crc(firmware);
                // Crc has read the stream to its end, so Position here equals the image size when
                // the stream started at 0.
                long totalBytes = firmware.Position; //this is stored for reporting the progress later
                firmware.Seek(0, SeekOrigin.Begin); //return to the start for reading from the drive

                //set the patch length to the size of our blocks
                await WriteCharacteristic(SpotaService, SPOTA_PATCH_LEN_UUID, blockSize, cancelToken);

                #region transmit blocks
                // With an Mtu of 123, packetSize is 120 and blockSize 960. A 1000-byte image then
                // goes out as one full 960-byte block sent as 8 packets, and a 40-byte block that
                // gets the CRC appended to become 41 bytes, sent as a single remainder write.
                byte[] block = new byte[blockSize];
                byte[] packet = new byte[packetSize];
                long currentBytes = 0;
                int len;
                int i = 0;
                bool attempted = false;
                while ((len = firmware.Read(block, i * blockSize, blockSize)) > 0)
                {
                    // A fresh source per block, created before any packet is written, so the
                    // block's completion status cannot land on the previous, already completed
                    // source.
                    _spotaStatusTcs = new TaskCompletionSource<SpotaStatus>();

                    //append the CRC to a block that is shorter than the block size
                    if(len != blockSize)
                    {
                        // Only a short block gets the CRC, and the patch length is rewritten to
                        // the new length first so the device expects the extra byte.
                        block[len] = crc;
                        len++;
                        await WriteCharacteristic(SpotaService, SPOTA_PATCH_LEN_UUID, (short)len, cancelToken);
                        attempted = true;
                    }

                    //send this block packet by packet
                    var packets = len / packetSize;
                    for (int j = 0; j < packets; ++j)
                    {
                        Array.Copy(block, j * packetSize, packet, 0, packetSize);
                        await WriteCharacteristic(SpotaService, SPOTA_PATCH_DATA_UUID, packet, cancelToken);
                    }

                    var remainder = len % packetSize;
                    if (remainder != 0)
                    {
                        //copy remaining bytes into the array
                        var extra = new byte[remainder];
                        Array.Copy(block, packetSize * packets, extra, 0, remainder);
                        await WriteCharacteristic(SpotaService, SPOTA_PATCH_DATA_UUID, extra, cancelToken);
                        extra = null;
                    }

                    //report to GUI
                    currentBytes += len;
                    progressCallback?.Invoke("Transmitting...", currentBytes, totalBytes);

                    // The next block is read only after the device confirms this one with
                    // SPOTAR_CMP_OK.
                    var blockStatus = await _spotaStatusTcs.Task.WaitAsync(cancelToken);
                    if (blockStatus != SpotaStatus.SPOTAR_CMP_OK) throw new BluetoothException($"Block failed to send: {blockStatus:x}");
                }

                //if the CRC has not been sent yet, send it in a block of its own
                if(!attempted)
                {
                    _spotaStatusTcs = new TaskCompletionSource<SpotaStatus>();

                    await WriteCharacteristic(SpotaService, SPOTA_PATCH_LEN_UUID, (short)1, cancelToken);

                    byte[] finalCrc = { crc };
                    await WriteCharacteristic(SpotaService, SPOTA_PATCH_DATA_UUID, finalCrc, cancelToken);

                    //wait for response
                    var spotaEndStatusNoData = await _spotaStatusTcs.Task.WaitAsync(cancelToken);
                    if (spotaEndStatusNoData != SpotaStatus.SPOTAR_CMP_OK) throw new BluetoothException($"Block failed to send: {spotaEndStatusNoData:x}");
                }

                //set up the next wait source
                _spotaStatusTcs = new TaskCompletionSource<SpotaStatus>();

                //signal the end of the image
                var memDevVal2 = unchecked((int)0xFE000000);
                await WriteCharacteristic(SpotaService, SPOTA_MEM_DEV_UUID, memDevVal2, cancelToken);

                //wait for end
                progressCallback?.Invoke("Processing firmware...", null, null);
                var spotaEndStatus = await _spotaStatusTcs.Task.WaitAsync(cancelToken);

                if (spotaEndStatus != SpotaStatus.SPOTAR_CMP_OK) throw new BluetoothException($"Block failed to send: {spotaEndStatus:x}");

                #endregion

                //reboot the device
                var memDevVal3 = unchecked((int)0xFD000000);
                // No status is awaited after this last write.
                await WriteCharacteristic(SpotaService, SPOTA_MEM_DEV_UUID, memDevVal3, cancelToken);
            }
            catch (Exception underlying)
            {
                // AbortSuota swallows its own failures, and the original exception is rethrown
                // with its stack trace preserved.
                await AbortSuota();
                var ex = underlying as Exception;
                if (ex == null) throw underlying;
                ExceptionDispatchInfo.Capture(ex).Throw();
            }
            finally
            {
                // The stream is disposed on success and failure alike, so the caller gives up
                // ownership of it by passing it in.
                firmware?.Dispose();
            }
        }

        public IDevice ToDevice()
        {
            // Connection status comes from IsConnected at call time; the last argument is the
            // battery level as a fraction, e.g. 85 becomes 0.85, or 0 when unknown.
            return new Device(DeviceType.Tracker, 
                              _device.Name, 
                              IsConnected ? DeviceStatusMessage.StatusEnum.Connected : DeviceStatusMessage.StatusEnum.Disconnected, 
                              string.Empty, 
                              _device.Address, 
                              LastKnownBatteryLevel, 
                              FirmwareRevision,
                              LastKnownBatteryLevel != null ? (double)LastKnownBatteryLevel / 100 : 0);
        }

        private async Task EnableSuotaNotifications(CancellationToken cancelToken)
        {
            // Android needs both the local notification flag and the descriptor write before the
            // device sends status notifications.
            await SetCharacteristicNotification(SpotaService, SPOTA_SERV_STATUS_UUID, true, cancelToken);

            await WriteDescriptor(SpotaService, SPOTA_SERV_STATUS_UUID, SPOTA_CCCD_UUID, BluetoothGattDescriptor.EnableNotificationValue.ToArray(), cancelToken);
        }

        private async Task AbortSuota()
        {
            try
            {
                var memDevVal = unchecked((int)0xFF000000);
                // CancellationToken.None keeps the abort write from being cancelled by the token
                // that may have ended the update.
                await WriteCharacteristic(SpotaService, SPOTA_MEM_DEV_UUID, memDevVal, CancellationToken.None);
            }
            catch (Exception)
            {
                //this is a bad time already, and we're about to stack another exception in front of this anyway
                //so lets not bother 
            }

        }

        /// <summary>
        /// Computes the XOR of every byte from the current position to the end, e.g. bytes 0x01,
        /// 0x02, 0x04 give 0x07, and leaves the stream at its end; an empty stream gives 0.
        /// </summary>
        private byte Crc(Stream firmware)
        {
            byte[] buf = new byte[1024];

            byte crc = 0;

            int read = 0;
            while ((read = firmware.Read(buf, 0, 1024)) > 0)
            {
                for (int i = 0; i < read; ++i)
                {
                    crc ^= buf[i];
                }
            }

            return crc;
        }

        #region Gatt Callbacks
        /// <summary>
        /// Every exception is logged and kept from escaping, so a malformed notification cannot
        /// propagate out of the GATT callback.
        /// </summary>
        public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            try
            {
                var service = characteristic.Service.Uuid;
                var uuid = characteristic.Uuid;


                if (service.Equals(AnglrService))
                {
                    if (uuid.Equals(ActivityDetailCharacteristic))
                    {
                        var flags = ParseAnglingActivityDetail(characteristic.GetValue(), out var activityTimestamp);

                        // The switch matches exact values only, so a value combining several
                        // flags, or any other flag, raises no event.
                        switch (flags)
                        {
                            case ActivityFlags.Cast:
                                Cast?.Invoke(this, EventArgs.Empty);
                                break;
                            case ActivityFlags.OnHook:
                                HookSet?.Invoke(this, EventArgs.Empty);
                                break;
                            case ActivityFlags.Pin:
                                ButtonClick?.Invoke(this, EventArgs.Empty);
                                break;
                        }
                    }
                }
                else if (service.Equals(BatteryService))
                {
                    if (uuid.Equals(BatteryLevelCharacteristic))
                    {
                        LastKnownBatteryLevel = characteristic.GetIntValue(GattFormat.Uint8, 0).ByteValue();
                    }
                }
                else if (service.Equals(SpotaService)) //though this will only be received in SUOTA mode, eh
                {
                    // Any change in the SUOTA service is read as a one-byte status. TrySetResult
                    // ignores a source already completed, so only the first status per wait
                    // counts.
                    var response = (SpotaStatus)(characteristic.GetIntValue(GattFormat.Uint8, 0).ByteValue());
                    _spotaStatusTcs?.TrySetResult(response);
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex, "OnCharacteristicChanged threw");
            }
        }
        #endregion

        /// <summary>
        /// Activity notifications feed the events, battery notifications keep LastKnownBatteryLevel
        /// current, and trip-control notifications are enabled as well.
        /// </summary>
        private async Task EnableNotifications(CancellationToken cancelToken)
        {
            await SetCharacteristicNotification(AnglrService, ActivityDetailCharacteristic, true, cancelToken);
            await SetCharacteristicNotification(BatteryService, BatteryLevelCharacteristic, true, cancelToken);
            await SetCharacteristicNotification(AnglrService, TripControlCharacteristic, true, cancelToken);
        }

        private static bool IsDeviceATracker(string deviceName)
        {
            // The comparison is exact and case-sensitive; a null name returns false.
            return deviceName == "AngLR Tracker";
        }
    }
}
