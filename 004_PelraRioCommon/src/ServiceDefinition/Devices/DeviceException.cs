/*
 * Exception for a device failure that carries an optional MAC address and device name. It exposes
 * both as label–value pairs for logging, with "Unknown" in place of null.
 */
using System;
using System.Collections.Generic;

namespace PelraRio.Common.ServiceDefinition.Devices
{
    public class DeviceException : Exception, IZaldevanException
    {
        public readonly string MacAddress;
        public readonly string Name;
        public DeviceException(string message, string macAddress = null, string name = null) : base(message)
        {
            MacAddress = macAddress;
            Name = name;
        }

        public IEnumerable<(string, string)> LoggableProperties
        {
            get
            {
                yield return ("Name", Name ?? "Unknown");
                yield return ("MacAddress", MacAddress ?? "Unknown");
            }
        }
    }
}
