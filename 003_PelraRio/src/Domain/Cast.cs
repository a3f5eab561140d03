/*
 * Records one cast: its trip, position, time and a gear snapshot. Id, Deleted and LastUpdated come
 * from DomainBase.
 */
using System;
using PelraRio.Domain;

namespace PelraRio.Domain
{
	public class Cast : DomainBase
	{
		public int TripId { get; set; } //trip
		public decimal Latitude { get; set; }
		public decimal Longitude { get; set; }
		public long? MethodId { get; set; } //deprecated
		public DateTimeOffset Timestamp { get; set; }
		
		public UserGear.GearSnapshot GearSnapshot { get; set; }
	}
}
