/*
 * Three email share requests that add the id of a trip, catch or waypoint to the inherited
 * recipients and message.
 */
namespace JalvoTro.Web.Api.Models.Social
{
    public class ShareTripInEmailModel : ShareEmailModelBase
    {
        public long TripId { get; set; }
    }

    public class ShareCatchInEmailModel : ShareEmailModelBase
    {
        public long CatchId { get; set; }
    }

    public class ShareWaypointInEmailModel : ShareEmailModelBase
    {
        public long WaypointId { get; set; }
    }
}
