/*
 * Identifies a trip to share and a user id, kept as a string.
 */
namespace JalvoTro.Web.Api.Models.Trip
{
    public class ShareTripModel
    {
        public string UserId { get; set; }

        public long TripId { get; set; }
    }
}
