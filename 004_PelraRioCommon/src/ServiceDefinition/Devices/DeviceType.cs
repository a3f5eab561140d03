/*
 * Hardware families a device can belong to: tracker, Flic 1 and Flic 2 buttons, or Ralvitor.
 */
namespace PelraRio.Common.ServiceDefinition.Devices
{
    public enum DeviceType
    {
        Tracker,
        Flic1,
        Ralvitor,
        Flic2
    }
}
