using System;
using System.Collections.Generic;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Devices;

namespace LorveNex.Droid.Bluetooth
{
    /// <summary>
    /// Android contract for Flic2 buttons: pairing by scan, connection control and button,
    /// connection and battery events.
    /// </summary>
    public interface IFlicServiceDroid
    {
        IEnumerable<Device> Devices { get; }
        
        event EventHandler<IDevice> ButtonClick;
        event EventHandler<IDevice> ButtonDoubleClick;
        event EventHandler<IDevice> ButtonHold;
            
        event EventHandler<IDevice> DeviceConnected;
        event EventHandler<IDevice> DeviceDisconnected;
            
        event EventHandler<BatteryLevelEventArgs> BatteryStatusUpdated;
        event EventHandler ConnectionError;
            
        /// <summary>
        /// Connect and Disconnect do nothing when the device's address matches no known button.
        /// </summary>
        void Connect(IDevice device);
        void Disconnect(IDevice device);

        /// <summary>
        /// Forgets the bullseye as if it was never connected. This is a workaround to the Android bug where
        /// Bullseyes when connecting use a anonymous MAC Address. When the bullseye is forgotten we can
        /// ignore the android cache.
        /// </summary>
        /// <param name="macAddress"></param>
        void ForgetBullseye(string macAddress);
        /// <summary>
        /// Forgets the button at this device's MAC address.
        /// </summary>
        void ForgetDevice(IDevice device);
        /// <summary>
        /// Connects all known buttons once; later calls do nothing.
        /// </summary>
        void Initialize();
        void StartScan();
        void StopScan();
    }
}
