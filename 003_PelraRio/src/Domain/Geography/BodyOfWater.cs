/*
 * Named body of water with an optional image and optional coordinates. Id, Latitude and Longitude
 * are nullable, so each may be absent.
 */
namespace PelraRio.Domain.Geography
{
    public class BodyOfWater
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public decimal? Longitude { get; set; }
        public decimal? Latitude { get; set; }
    }
}
