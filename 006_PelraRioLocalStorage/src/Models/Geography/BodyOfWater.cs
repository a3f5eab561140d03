/*
 * BodiesOfWater row: a named body of water with an image URL and a decimal latitude/longitude
 * point.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Geography
{
    [Table("BodiesOfWater")]
    public class BodyOfWater : BaseSupportsSyncDown
    {
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public decimal Longitude { get; set; }
        public decimal Latitude { get; set; }
    }
}
