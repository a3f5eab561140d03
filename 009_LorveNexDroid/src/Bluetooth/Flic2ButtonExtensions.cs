/*
 * Converts a Flic 2 button into the shared Device model. Its connection state maps to a status: 3
 * is Connected, 1 and 2 are Connecting, 0 is Disconnected, and anything else is Disconnecting. A
 * voltage stored in Voltages under the button address is shown as, for example, "3.1 V" and 3.1;
 * when no voltage is stored, the values are an empty string and 0.
 */
using System.Collections.Generic;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;
using IO.Telrivo.Flic2libandroid;

namespace LorveNex.Droid.Bluetooth
{
    public static class Flic2ButtonExtensions
    {
        public static Dictionary<string, float> Voltages = new Dictionary<string, float>();
        public static Device ToDevice(this IO.Telrivo.Flic2libandroid.Flic2Button button)
        {
            var status = button.ConnectionState switch
            {
                3 => DeviceStatusMessage.StatusEnum.Connected,
                2 => DeviceStatusMessage.StatusEnum.Connecting,
                1 => DeviceStatusMessage.StatusEnum.Connecting,
                0 => DeviceStatusMessage.StatusEnum.Disconnected,
                _ => DeviceStatusMessage.StatusEnum.Disconnecting,
            };
            var hasVoltage = Voltages.TryGetValue(button.BdAddr, out var voltage);
            return new Device(DeviceType.Flic2, button.Name, status, button.Uuid, button.BdAddr, hasVoltage ? $"{voltage} V" : string.Empty, button.FirmwareVersion.ToString(), hasVoltage ? voltage : 0);
        }
    }
}
