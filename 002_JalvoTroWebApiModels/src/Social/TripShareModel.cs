/*
 * A permalink extended with a live URL for a trip.
 */
namespace JalvoTro.Web.Api.Models.Social
{
    public class TripShareModel : PermalinkModel
    {
        public string LiveUrl { get; set; }
    }
}
