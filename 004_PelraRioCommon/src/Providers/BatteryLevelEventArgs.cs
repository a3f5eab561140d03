/*
 * Carries one battery reading for an event: the device's MAC address, its numeric level and the
 * device object, all set once in the constructor and read-only afterwards.
 */
using System;
using PelraRio.Common.ServiceDefinition.Devices;

namespace PelraRio.Common.Providers
{
    public class BatteryLevelEventArgs : EventArgs
    {
        public IDevice Device { get; }
        public string MacAddress { get; }
        public double BatteryLevel { get; }
        public BatteryLevelEventArgs(string macAddress, double batteryLevel, IDevice device)
        {
            MacAddress = macAddress;
            BatteryLevel = batteryLevel;
            Device = device;
        }
    }
}
