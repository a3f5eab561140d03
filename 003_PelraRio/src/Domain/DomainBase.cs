/*
 * Shared nullable id, nullable deletion time and update stamp for domain records; Offset returns
 * the offset carried by a trip's TripStart.
 */
using System;
using PelraRio;

namespace PelraRio.Domain
{
	public class DomainBase
	{
		public int? Id { get; set; }
        public DateTimeOffset? Deleted { get; set; }
		
		public DateTimeOffset LastUpdated { get; set; }
	}

	public static class DomainExtensions
	{
		public static TimeSpan Offset(this Trip trip) => trip.TripStart.Offset;
	}
}
