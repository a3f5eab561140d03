/*
 * Catch record with nullable ids, length and weight kept as strings, and a link to a waypoint
 * through WaypointId.
 */
namespace PelraRio.Domain
{
	public class Catch
	{
		public int? Id { get; set; }
		public int? SubSpeciesId { get; set; }
		public string Length { get; set; }
		public string Weight { get; set; }
		public int? Harvest { get; set; }
		public long? MethodId { get; set; } //deprecated
		public int WaypointId { get; set; } //waypoint to be created in PUSH2
        public string PermaLinkId { get; set; }
	}
}
