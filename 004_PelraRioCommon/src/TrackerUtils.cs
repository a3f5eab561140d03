/*
 * Holds the identifiers, command words and byte layouts used to exchange data with a tracker
 * device. It also parses activity records, builds start and stop trip commands and reorders
 * address bytes. Parsing and building both go through BitConverter, so multi-byte fields use the
 * platform byte order, which is little-endian on the usual targets. SubArray slices the fixed
 * offsets out of incoming records.
 */
using System;
using System.Collections;
using System.Linq;

namespace PelraRio.Common
{
    public static class TrackerUtils
    {
        public const string ZaldevanServiceUuid = "3958ABC0-0000-1000-8000-00805F9B00D2";
        public const string ActivityDetailCharacteristic = "3958ABE8-0000-1000-8000-00805F9B00D2";
        public const string TripControlCharacteristic = "3958ABD0-0000-1000-8000-00805F9B00D2";
        public const string TripCountCharacteristic = "3958ABD4-0000-1000-8000-00805F9B00D2";
        public const string TripDetailCharacteristic = "3958ABD8-0000-1000-8000-00805F9B00D2";
        public const string ActivityControlCharacteristic = "3958ABE0-0000-1000-8000-00805F9B00D2";
        public const string ActivityCountCharacteristic = "3958ABE4-0000-1000-8000-00805F9B00D2";

        public const string DatalogCountCharacteristic = "3958ABF0-0000-1000-8000-00805F9B00D2";
        public const string DatalogDetailCharacteristic = "3958ABF4-0000-1000-8000-00805F9B00D2";

        public const string SpotaService = "0000fef5-0000-1000-8000-00805f9b34fb";
        public const string SPOTA_MEM_DEV_UUID = "8082caa8-41a6-4021-91c6-56f9b954cc34";
        public const string SPOTA_GPIO_MAP_UUID = "724249f0-5eC3-4b5f-8804-42345af08651";
        public const string SPOTA_MEM_INFO_UUID = "6c53db25-47a1-45fe-a022-7c92fb334fd4";
        public const string SPOTA_PATCH_LEN_UUID = "9d84b9a3-000c-49d8-9183-855b673fda31";
        public const string SPOTA_PATCH_DATA_UUID = "457871e8-d516-4ca1-9116-57d0b17b9cb2";
        public const string SPOTA_SERV_STATUS_UUID = "5f78df94-798c-46f5-990a-b3eb6a065c88";
        public const string SPOTA_CCCD_UUID = "00002902-0000-1000-8000-00805f9b34fb";

        public const int SPOTAR_IMG_SPI_FLASH = 0x13000000;
        /// <summary>
        /// 0xFD000000 is above int.MaxValue, so unchecked stores it as a negative int with the same
        /// 32-bit pattern; the two constants below use the same cast.
        /// </summary>
        public const int SPOTAR_REBOOT = unchecked((int)0xFD000000);

        public const int SPOTAR_IMG_END = unchecked((int)0xFE000000);
        public const int SPOTAR_MEM_SERVICE_EXIT = unchecked((int)0xFF000000);

        private const int MISO_GPIO = 5;
        private const int MOSI_GPIO = 6;
        private const int CS_GPIO = 3;
        private const int SCK_GPIO = 0;
        /// <summary>
        /// Packs one pin number per byte, with MISO highest and SCK lowest: 5&lt;&lt;24 |
        /// 6&lt;&lt;16 | 3&lt;&lt;8 | 0 gives 0x05060300.
        /// </summary>
        public const int GpioMapConfig = (MISO_GPIO << 24) | (MOSI_GPIO << 16) | (CS_GPIO << 8) | SCK_GPIO;

        /// <summary>
        /// Extension method that copies length elements starting at index into a new array.
        /// Array.Copy throws if index plus length runs past the end of data.
        /// </summary>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] result = new T[length];
            Array.Copy(data, index, result, 0, length);
            return result;
        }

        [Flags]
        public enum ActivityFlags
        {
            None = 0,
            Cast = 1,
            Reeling = 2,
            OnHook = 3,
            Catch = 4,
            Pin = 5,
        }

        /// <summary>
        /// Needs a record of at least 13 bytes: bytes 5-6 hold event bits, bytes 7-8 an unsigned
        /// day count and bytes 9-12 an unsigned second count. BitArray numbers bits from the least
        /// significant bit of byte 5, and the first set bit among 1 to 5 decides the result. For
        /// example, byte 5 = 0x0C (bits 2 and 3) gives Reeling. Bit 0 alone, higher bits alone or
        /// no set bit give None.
        /// </summary>
        public static ActivityFlags ParseAnglingActivityDetail(byte[] inputArray, out DateTime eventTime)
        {
            ActivityFlags activityFlags = ActivityFlags.None;
            var eventBitArray = SubArray(inputArray, 5, 2);
            var eventBits = new BitArray(eventBitArray);

            if (eventBits[1]) { activityFlags = ActivityFlags.Cast; }
            else if (eventBits[2]) { activityFlags = ActivityFlags.Reeling; }
            else if (eventBits[3]) { activityFlags = ActivityFlags.OnHook; }
            else if (eventBits[4]) { activityFlags = ActivityFlags.Catch; }
            else if (eventBits[5]) { activityFlags = ActivityFlags.Pin; }

            var eventDateArray = SubArray(inputArray, 7, 2);
            var eventDate = BitConverter.ToUInt16(eventDateArray, 0);

            var eventSecondsArray = SubArray(inputArray, 9, 4);
            var eventSeconds = BitConverter.ToUInt32(eventSecondsArray, 0);


            // Days and seconds are added separately, so a second count above 86,400 rolls into
            // later days. A day count of 1 with 3,600 seconds lands one day and one hour after
            // this base.
            eventTime = new DateTime(1900, 1, 1, 0, 0, 0);
            eventTime = eventTime.AddDays(eventDate);
            eventTime = eventTime.AddSeconds(eventSeconds);

            return activityFlags;
        }

        /// <summary>
        /// Message used to Start/Stop a Trip
        /// When (Seconds since 2000): Unsigned, Size 4, Offset 0, Precision 1, LSB first)
        /// When (Days since 2000): Unsigned, Size 2, Offset 0, Precision 1, LSB first)
        /// MessageType: 8, Size 1, Offset 0, Precision 1, LSB first)
        /// TripId: Signed, Size 8, Offset 0, Precision 1, LSB first)
        /// </summary>
        public static byte[] BuildStartTripMessage(long tripId)
        {
            // The message is 15 bytes: trip id (8), type byte (1), seconds since the base (4) and
            // days since the base (2), in that order.
            var valueBytes = BitConverter.GetBytes(tripId);
            // Convert.ToByte(true) is 1, which marks a start; the stop message sends 0 here.
            var messageType = new byte[] { Convert.ToByte(true) };
            var iStartDate = new DateTime(2000, 1, 1, 0, 0, 0);
            var dtCurrentDate = DateTime.Now;
            var tsCurrentDate = (dtCurrentDate - iStartDate).TotalSeconds;
            // Elapsed time is measured from local DateTime.Now. Convert.ToUInt32 rounds fractional
            // seconds to the nearest integer and throws OverflowException outside the UInt32
            // range.
            var uint32Date = Convert.ToUInt32(tsCurrentDate);

            var tsDays = (dtCurrentDate - iStartDate).TotalDays;
            // The day count is rounded, not truncated, so 10.6 elapsed days is sent as 11.
            var uint16Date = Convert.ToUInt16(tsDays);

            var secondsBytes = BitConverter.GetBytes(uint32Date);
            var daysBytes = BitConverter.GetBytes(uint16Date);

            var returnBytes = valueBytes.Concat(messageType).Concat(secondsBytes).Concat(daysBytes);

            return returnBytes.ToArray();
        }

        /// <summary>
        /// Message used to Start/Stop a Trip
        /// When (Seconds since 2000): Unsigned, Size 4, Offset 0, Precision 1, LSB first)
        /// When (Days since 2000): Unsigned, Size 2, Offset 0, Precision 1, LSB first)
        /// MessageType: 8, Size 1, Offset 0, Precision 1, LSB first)
        /// TripId: Signed, Size 8, Offset 0, Precision 1, LSB first)
        /// </summary>
        public static byte[] BuildStopTripMessage(long tripId)
        {
            var valueBytes = BitConverter.GetBytes(tripId);
            // The only difference from the start message is this type byte, which is 0.
            var messageType = new byte[] { Convert.ToByte(false) };
            var iStartDate = new DateTime(2000, 1, 1, 0, 0, 0);
            var dtCurrentDate = DateTime.Now;
            var tsCurrentDate = (dtCurrentDate - iStartDate).TotalSeconds;
            var uint32Date = Convert.ToUInt32(tsCurrentDate);

            var tsDays = (dtCurrentDate - iStartDate).TotalDays;
            var uint16Date = Convert.ToUInt16(tsDays);

            var secondsBytes = BitConverter.GetBytes(uint32Date);
            var daysBytes = BitConverter.GetBytes(uint16Date);

            var returnBytes = valueBytes.Concat(messageType).Concat(secondsBytes).Concat(daysBytes).ToArray();

            return returnBytes;
        }

        /// <summary>
        /// Reverses the order of the six 2-byte pairs while keeping each pair's inner order, so [a0
        /// a1 b0 b1 ... f0 f1] becomes [f0 f1 e0 e1 ... a0 a1]. Any other length returns the same
        /// array instance unchanged, not a copy.
        /// </summary>
        public static byte[] ReverseMACAddress(byte[] inputArray)
        {
            if (inputArray.Length != 12)
                return inputArray;

            var returnArray = new byte[12];

            returnArray[0] = inputArray[10];
            returnArray[1] = inputArray[11];
            returnArray[2] = inputArray[8];
            returnArray[3] = inputArray[9];
            returnArray[4] = inputArray[6];
            returnArray[5] = inputArray[7];
            returnArray[6] = inputArray[4];
            returnArray[7] = inputArray[5];
            returnArray[8] = inputArray[2];
            returnArray[9] = inputArray[3];
            returnArray[10] = inputArray[0];
            returnArray[11] = inputArray[1];

            return returnArray;
        }

        /// <summary>
        /// Backed by byte, so a received status byte casts straight to this enum; a byte with no
        /// matching member becomes an unnamed value.
        /// </summary>
        public enum SpotaStatus : byte
        {

            SPOTAR_SRV_STARTED = 0x01,
            SPOTAR_CMP_OK = 0x02,
            SPOTAR_SRV_EXIT = 0x03,
            SPOTAR_CRC_ERR = 0x04,
            SPOTAR_PATCH_LEN_ERR = 0x05,
            SPOTAR_EXT_MEM_WRITE_ERR = 0x06,
            SPOTAR_INT_MEM_ERR = 0x07,
            SPOTAR_INVAL_MEM_TYPE = 0x08,
            SPOTAR_APP_ERROR = 0x09,
            SPOTAR_IMG_STARTED = 0x10,
            SPOTAR_INVAL_IMG_BANK = 0x11,
            SPOTAR_INVAL_IMG_HDR = 0x12,
            SPOTAR_INVAL_IMG_SIZE = 0x13,
            SPOTAR_INVAL_PRODUCT_HDR = 0x14,
            SPOTAR_SAME_IMG_ERR = 0x15,
            SPOTAR_EXT_MEM_READ_ERR = 0x16,

        }
    }
}
