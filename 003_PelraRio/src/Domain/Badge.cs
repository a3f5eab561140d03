/*
 * Maps a BadgeType to the name of its icon image. The type is fixed at construction, and the name
 * is worked out again on each read.
 */
using System;
using JalvoTro.Shared.Badges;

namespace PelraRio.Domain
{
	public class Badge
	{
		public BadgeType Type { get; }

		public string IconName
		{
			get
			{
				switch (Type)
				{
					case BadgeType.TotalCatches:
						return "badge_total_catches";
					case BadgeType.TotalGearUsed:
						return "badge_total_gear";
					case BadgeType.TotalSharedCatches:
						return "badge_total_shared_catches";
					case BadgeType.TotalSharedGear:
						return "badge_total_shared_gear";
					case BadgeType.TotalSharedTrips:
						return "badge_total_shared_trips";
					case BadgeType.TotalSharedWaypoints:
						return "badge_total_shared_waypoints";
					case BadgeType.TotalSpeciesCaught:
						return "badge_total_species";
					case BadgeType.TotalTrips:
						return "badge_total_trips";
					case BadgeType.TotalTripsByMotor:
						return "badge_total_trips_motor";
					case BadgeType.TotalTripsByPaddle:
						return "badge_total_trips_paddle";
					case BadgeType.TotalTripsOnFoot:
						return "badge_total_trips_foot";
					default:
						// Any BadgeType value without a case here throws as soon as its icon is
						// requested, so each new badge type needs an entry in this switch.
						throw new NotImplementedException($"No image known for {Type}");
				}
			}
		}

		public Badge(BadgeType type)
		{
			Type = type;
		}
	}
}
