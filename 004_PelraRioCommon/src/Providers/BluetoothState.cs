/*
 * Bluetooth adapter states, as returned by IDevicesPlugin.GetBluetoothState.
 */
namespace PelraRio.Common.Providers
{
    public enum BluetoothState
    {
        PoweredOff,
        PoweredOn,
        Resetting,
        Unauthorized,
        Unknown,
        Unsupported
    }
}
