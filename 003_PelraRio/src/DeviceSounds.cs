/*
 * Sounds a device can be asked to play through IDeviceSpecific.PlaySoundAsyncDevice.
 */
namespace PelraRio
{
    public enum DeviceSounds
    {
        Connected,
        Disconnected,
        Catch,
        Waypoint
    }
}
