/*
 * Models one device as the user sees it. The constructors fill the identity, status and battery
 * fields, and UpdateDeviceType later attaches a connected-device type, linked gear and a name
 * override. Name and DisplayName are computed on every read, so they change as soon as
 * UpdateDeviceType swaps the gear. DisplayName falls back in steps: first the name, then the gear
 * family name, then a fixed label for the device type.
 */
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;

namespace PelraRio.Common.ServiceDefinition.Devices
{
    public class Device : IDevice
    {
        private string _name;

        public DeviceType DeviceType { get; private set; }

        public string Name
        {
            get
            {
                // A virtual rod takes its name from the linked rig. Any other kind of gear falls
                // through to the next check.
                if (ConnectedDeviceType == ConnectedDeviceTypeEnum.VirtualRod && UserGear is UserRig userRig)
                {
                    return userRig.Name;
                }

                // Flic1 and Flic2 devices take the connected-tech gear's CustomModel, which can
                // itself be null or blank; DisplayName then moves on to its fallbacks.
                if ((DeviceType == DeviceType.Flic1 || DeviceType == DeviceType.Flic2) && UserGear is UserConnectedTech userConnectedTech)
                {
                    return userConnectedTech.CustomModel;
                }

                return _name;
            }
        }

        public DeviceStatusMessage.StatusEnum ConnectionStatus { get; private set; }

        public string DisplayConnectionStatus =>
            ConnectionStatus switch
            {
                DeviceStatusMessage.StatusEnum.Connecting => "Searching. Click to connect...",
                _ => ConnectionStatus.ToString()
            };

        /// <summary>
        /// Example: a Flic1 with no name and no gear family shows "Bullseye", or "Virtual Rod" when
        /// ConnectedDeviceType is VirtualRod. A Flic2 shows "Bullseye Pro". Any type without a
        /// label ends back at Name, which can be empty or null.
        /// </summary>
        public string DisplayName =>
            !string.IsNullOrWhiteSpace(Name) ? Name 
            : !string.IsNullOrWhiteSpace(UserGear?.GearFamily?.Name) ? UserGear?.GearFamily.Name
            : (DeviceType switch
            {
                DeviceType.Flic1 => ConnectedDeviceType switch
                {
                    ConnectedDeviceTypeEnum.VirtualRod => "Virtual Rod",
                    _ => "Bullseye"
                },
                DeviceType.Tracker => "Tracker",
                DeviceType.Flic2 => "Bullseye Pro",
                _ => Name
            });

        public string Identifier { get; private set; }

        /// <summary>
        /// Text form of the battery level, such as "85%". BatteryLevelValue holds the number and is
        /// set on its own, so nothing keeps the two in step.
        /// </summary>
        public string BatteryLevel { get; set; }

        public string MacAddress { get; private set; }

        public string FirmwareVersion { get; private set; }
        
        public UserGear UserGear { get; private set; }

        public double BatteryLevelValue { get; set;  }

        public ConnectedDeviceTypeEnum? ConnectedDeviceType { get; private set; }
        /// <summary>
        /// Stores the battery text as given, but replaces null with an empty string.
        /// </summary>
        public Device(DeviceType deviceType, string name, DeviceStatusMessage.StatusEnum status, string uuid, string macAddress, string batteryLevel,
            string firmwareVersion, double batteryLevelValue) : 
            this(deviceType, name, status, uuid, macAddress, firmwareVersion, batteryLevelValue)
        {
            BatteryLevel = batteryLevel ?? string.Empty;
        }

        /// <summary>
        /// Formats the level as percent text, so 85 becomes "85%". With no value, BatteryLevel
        /// stays null.
        /// </summary>
        public Device(DeviceType deviceType, string name, DeviceStatusMessage.StatusEnum status, string uuid, string macAddress,
            int? batteryLevel, string firmwareVersion, double batteryLevelValue) : 
            this(deviceType, name, status, uuid, macAddress, firmwareVersion, batteryLevelValue)
        {
            if (batteryLevel.HasValue)
            {
                BatteryLevel = batteryLevel.Value + "%";
            }
        }

        /// <summary>
        /// Shared constructor that both public constructors chain to. Each of them then sets
        /// BatteryLevel in its own way.
        /// </summary>
        private Device(DeviceType deviceType, string name, DeviceStatusMessage.StatusEnum status, string uuid, string macAddress,
            string firmwareVersion, double batteryLevelValue)
        {
            DeviceType = deviceType;
            _name = name;
            ConnectionStatus = status;
            Identifier = uuid;
            MacAddress = macAddress;
            FirmwareVersion = firmwareVersion;
            BatteryLevelValue = batteryLevelValue;
        }

        /// <summary>
        /// All three values are overwritten together. A call that passes only the type therefore
        /// resets any earlier gear and name to null, which changes Name and DisplayName.
        /// </summary>
        public void UpdateDeviceType(ConnectedDeviceTypeEnum connectedDeviceType, UserGear userGear = null, string name = null)
        {
            ConnectedDeviceType = connectedDeviceType;
            UserGear = userGear;
            _name = name;
        }
    }
}
