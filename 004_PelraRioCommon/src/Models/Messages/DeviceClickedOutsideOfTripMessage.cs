using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates the a BT device has been pressed outside the app for
    /// more than 2 seconds while a trip is NOT active. Primarly intended
    /// to alert the UI for connecting the device.
    /// </summary>
    public class DeviceClickedOutsideOfTripMessage : MvxMessage
    {
        /// <summary>
        /// Carries no data; subscribers only react to the press.
        /// </summary>
        public DeviceClickedOutsideOfTripMessage(object sender) : base(sender)
        {
        }
    }
}
