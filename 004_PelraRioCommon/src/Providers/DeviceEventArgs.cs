/*
 * Event payload that pairs a device type with an optional device object, where the device defaults
 * to null when the raiser supplies none.
 */
using System;
using PelraRio.Common.ServiceDefinition.Devices;

namespace PelraRio.Common.Providers
{
    public class DeviceEventArgs : EventArgs
    {
        public DeviceType DeviceType { get; }

        public IDevice Device { get; }

        public DeviceEventArgs(DeviceType deviceType,
                               IDevice device = null)
        {
            DeviceType = deviceType;
            Device = device;
        }
    }
}
