/*
 * A trip notification that adds a location name and replay link to the base notification fields.
 */
namespace JalvoTro.Web.Api.Models.Notifications
{
    public class TripNotificationModel : NotificationModel
    {
        public string LocationName { get; set; }

        public string TripReplayUrl { get; set; }

        public TripNotificationModel()
        {
        }

        /// <summary>
        /// Takes the replay URL before the location name, both strings, so swapped arguments still
        /// compile; check the order at call sites.
        /// </summary>
        public TripNotificationModel(NotificationModel notificationModel, string tripReplayUrl, string locationName)
            : base(notificationModel)
        {
            TripReplayUrl = tripReplayUrl;
            LocationName = locationName;
        }
    }
}
