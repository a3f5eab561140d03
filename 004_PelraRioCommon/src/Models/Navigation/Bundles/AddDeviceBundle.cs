/*
 * Builds the navigation data for adding a device. The constructor picks the display name, info
 * link and image resource from the device type alone, so callers pass only the enum value.
 */
using System;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    public class AddDeviceBundle
    {
        public enum DeviceType
        {
            Bullseye,
            VirtualRod
        }

        public DeviceType Type { get; private set; }
        public string DeviceName { get; private set; }
        public string InfoUrl { get; private set; }
        public string Image { get; private set; }

        public AddDeviceBundle(DeviceType type)
        {
            Type = type;

            switch (type)
            {
                case DeviceType.Bullseye:
                    DeviceName = "Bullseye";
                    InfoUrl = "https://www.tracker-vendor.example/bullseye-bluetooth-fishing-tracker";
                    Image = "shop_bullseyes";
                    break;
                case DeviceType.VirtualRod:
                    DeviceName = "Virtual Rod";
                    InfoUrl = "https://www.rod-partner.example/pages/virtual-rod";
                    Image = "shop_virtual_rod";
                    break;
                // Reached only when an integer outside the enum is cast to DeviceType. The
                // exception message is the parameter name rather than a description.
                default:
                    throw new ArgumentException(nameof(type));
            }
        }
    }
}
