/*
 * A USGS monitoring site with its agency, site number, station name, type and optional
 * coordinates. CoordAccuracy is kept as free text.
 */
namespace JalvoTro.Web.Api.Models
{
    public class UsgsSiteModel
    {
        public long Id { get; set; }
        public string Agency { get; set; }
        public string SiteNum { get; set; }
        public string StationName { get; set; }
        public string SiteType { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public string CoordAccuracy { get; set; }
    }
}
