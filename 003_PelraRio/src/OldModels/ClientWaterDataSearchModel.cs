/*
 * One site from a water data search: agency, site number, station name and type, nullable
 * position, coordinate accuracy and distance.
 */
namespace PelraRio.OldModels
{
	public class ClientWaterDataSearchModel
	{
		public long ID { get; set; }
		public string Agency { get; set; }
		public string SiteNum { get; set; }
		public string StationName { get; set; }
		public string SiteType { get; set; }
		public decimal? Latitude { get; set; }
		public decimal? Longitude { get; set; }
		public string CoordAccuracy { get; set; }
		public decimal? Distance { get; set; }
	}
}
