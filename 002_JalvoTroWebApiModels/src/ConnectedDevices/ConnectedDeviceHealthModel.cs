/*
 * One health reading for a connected device, keyed by MAC address, with battery and signal values
 * and a timestamp that keeps its UTC offset.
 */
namespace JalvoTro.Web.Api.Models.ConnectedDevices
{
    using System;

    public class ConnectedDeviceHealthModel
    {
        public string MacAddress { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public double BatteryHealth { get; set; }
        public double SignalStrength { get; set; }

    }
}
