/*
 * Carries a device's connection state over the MvvmCross messenger. The sender sets every property
 * once in the constructor, and they are read-only afterwards. Reason separates a real connection
 * change from a battery update, so subscribers can treat the same Status differently depending on
 * why it was sent.
 */
using PelraRio.Common.ServiceDefinition.Devices;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates the device has connected or disconnected either after user action or lost signal with the device
    /// </summary>
    public class DeviceStatusMessage : MvxMessage
    {
        public enum StatusEnum
        {
            Connected,
            Connecting,
            Discovered,
            Disconnecting,
            Disconnected,
            Unknown
        }
        public enum ReasonEnum
        {
            ConnectionChange,
            BatteryUpdate
        }
        
        public DeviceType DeviceType { get; }
        public StatusEnum Status { get; }
        /// <summary>
        /// The constructor stores this reference without any check, so a null passed by the sender
        /// reaches subscribers unchanged.
        /// </summary>
        public IDevice Device { get; }
        public ReasonEnum Reason { get; }
        
        public DeviceStatusMessage(object sender, DeviceType deviceType, StatusEnum status, IDevice device, ReasonEnum reason) : base(sender)
        {
            DeviceType = deviceType;
            Status = status;
            Device = device;
            Reason = reason;
        }
    }
}
