/*
 * String keys for app-wide messages, where each constant's value is its own name.
 */
namespace PelraRio.Common.ViewModels
{
    
    /// <summary>
    /// A struct used only to hold constants.
    /// </summary>
    public struct Messages
    {
        public const string ClearNotificationsIndicator = "ClearNotificationsIndicator";
        public const string TripEnded = "TripEnded";
        public const string ImageHasChanged = "ImageHasChanged";

    }
}
