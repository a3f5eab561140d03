/*
 * One Bluetooth device as the device layer sees it: identity, connection status, battery level as
 * text and as a number, firmware, and linked gear. UpdateDeviceType sets the connected-device role
 * and can also link user gear or a gear name.
 */
using PelraRio.Common.Models.Messages;
using JalvoTro.Shared;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ServiceDefinition.Devices
{
    public interface IDevice
    {
        DeviceType DeviceType { get; }
        string Name { get; }
        DeviceStatusMessage.StatusEnum ConnectionStatus { get; }
        string DisplayConnectionStatus { get; }
        string DisplayName { get; }
        string Identifier { get; }
        string BatteryLevel { get; }
        string MacAddress { get; }
        string FirmwareVersion { get; }
        double BatteryLevelValue { get; }
        ConnectedDeviceTypeEnum? ConnectedDeviceType { get; }
        UserGear UserGear { get; }

        void UpdateDeviceType(
            ConnectedDeviceTypeEnum connectedDeviceType,
            UserGear userGear = null,
            string gearName = null);
    }
}
