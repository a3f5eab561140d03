/*
 * Mobile platforms the app runs on; IDeviceSpecific reports one of them.
 */
namespace PelraRio
{
    public enum Platform
    {
        Ios,
        Android
    }
}
