/*
 * A marked location, optionally tied to a trip, with its type, position, time, photo, notes,
 * owner, weather and the gear in use. Its WaypointType picks file names from two parallel switch
 * tables, one for icons and one for map images. Both tables throw NotImplementedException for the
 * zero value and for any type without a case, and HasIcon turns that exception into false.
 * Ownership counts a missing owner as the current user.
 */
using System;
using JalvoTro.Shared;
using PelraRio.Domain.UserGear;

namespace PelraRio.Domain
{
    public class Waypoint : DomainBase, IWaypointForDrawing
    {
        /// <summary>
        /// TripId is nullable, so a waypoint can exist without a trip.
        /// </summary>
        public int? TripId { get; set; }
        public WaypointType WaypointType { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public string PhotoFileName { get; set; }
        public string Notes { get; set; }
        public string PermaLinkId { get; set; }
        public int? WaypointSource { get; set; }
        public string SourceDeviceId { get; set; }
        public string OwnerId { get; set; }
        public WeatherConditions WeatherConditions { get; set; }

        /// <summary>
        /// A null OwnerId counts as owned by the current user, as does a match with
        /// LoginManager.UserId.
        /// </summary>
        public bool IsOwnedByCurrentUser => OwnerId == null || OwnerId == LoginManager.UserId;
        public bool Pinned { get; set; }
        public GearSnapshot GearSnapshot { get; set; }
        
        /// <summary>
        /// Instance form of WaypointIconForType for this waypoint's type; throws for types without
        /// an icon.
        /// </summary>
        public string GetWaypointsImage()
        {
            return WaypointIconForType(WaypointType);
        }

        /// <summary>
        /// Maps each type to its icon file name. A new WaypointType needs a case here and in
        /// WaypointImageForType, or both throw through the default branch.
        /// </summary>
        public static string WaypointIconForType(WaypointType waypointType)
        {
            switch (waypointType)
            {
                // Zero, the default value of the enum, throws like an unknown type.
                case 0:
                    throw new NotImplementedException("Image missing for waypoint type");
                case WaypointType.HoneyHole:
                    return "honey_hole_icon.png";
                case WaypointType.Structure:
                    return "structure_icon.png";
                case WaypointType.Vegetation:
                    return "vegetation_icon.png";
                case WaypointType.Catch:
                    return "catch_icon.png";
                // Trip start and end use the same pin files in both tables, unlike the other
                // types.
                case WaypointType.StartTrip:
                    return "starttrippin.png";
                case WaypointType.EndTrip:
                    return "endtrippin.png";
                case WaypointType.Custom:
                    return "custom_icon.png";
                case WaypointType.Shelf:
                    return "shelf_icon.png";
                case WaypointType.Rock:
                    return "rock_icon.png";
                case WaypointType.Photo:
                    return "photo_icon.png";
                case WaypointType.Bullseye:
                    return "bullseye_icon.png";
                case WaypointType.Smart:
                    return "smart_icon.png";
                case WaypointType.Hookset:
                    return "hookset_icon.png";
                case WaypointType.BoatLaunch:
                    return "boat_launch_icon.png";
                case WaypointType.Bait:
                    return "bait_icon.png";
                case WaypointType.AccessPoint:
                    return "access_point_icon.png";
                case WaypointType.Dock:
                    return "dock_icon.png";
                case WaypointType.Marina:
                    return "marina_icon.png";
		        case WaypointType.Sighting:
                    return "sighting_icon.png";
                case WaypointType.Imported:
                    return "imported_icon.png";
                case WaypointType.GearChange:
                    return "gear_icon.png";
                case WaypointType.Ralvitor:
                    return "ralvitor_icon.png";
                case WaypointType.VirtualRod:
                    return "abu_icon.png";
                // Any value not listed, including a value outside the named enum members, ends
                // here and throws.
                default:
                    throw new NotImplementedException("Image missing for waypoint type");
            }
        }

        /// <summary>
        /// Whether WaypointIconForType has an icon for the type, so that a waypoint of it can be shown.
        /// </summary>
        public static bool HasIcon(WaypointType waypointType)
        {
            // Every case returns a non-null literal, so the result is false only when the
            // exception is thrown, for example for 0. Both tables cover the same types, so true
            // also means GetImageName will not throw.
            try { return WaypointIconForType(waypointType) != null; }
            catch (NotImplementedException) { return false; }
        }

        /// <summary>
        /// Maps each type to its map image file name, covering the same types as
        /// WaypointIconForType.
        /// </summary>
        public static string WaypointImageForType(WaypointType waypointType)
        {
            switch (waypointType)
            {
                case 0:
                    throw new NotImplementedException("Image missing for waypoint type");
                case WaypointType.HoneyHole:
                    return "waypoint_honey_hole_map.png";
                case WaypointType.Structure:
                    return "waypoint_structure_map.png";
                case WaypointType.Vegetation:
                    return "waypoint_vegetation_map.png";
                case WaypointType.Catch:
                    return "waypoint_catch_map.png";
                case WaypointType.StartTrip:
                    return "starttrippin.png";
                case WaypointType.EndTrip:
                    return "endtrippin.png";
                case WaypointType.Custom:
                    return "waypoint_custom_map.png";
                case WaypointType.Shelf:
                    return "waypoint_shelf_map.png";
                case WaypointType.Rock:
                    return "waypoint_rock_map.png";
                case WaypointType.Photo:
                    return "waypoint_photo_map.png";
                case WaypointType.Bullseye:
                    return "waypoint_bullseye_map.png";
                case WaypointType.Smart:
                    return "waypoint_smart_map.png";
                case WaypointType.Hookset:
                    return "waypoint_hookset_map.png";
                case WaypointType.BoatLaunch:
                    return "waypoint_boat_launch_map.png";
                case WaypointType.Bait:
                    return "waypoint_bait_map.png";
                case WaypointType.AccessPoint:
                    return "waypoint_access_point_map.png";
                case WaypointType.Dock:
                    return "waypoint_dock_map.png";
                case WaypointType.Marina:
                    return "waypoint_marina_map.png";
                case WaypointType.Sighting:
                    return "waypoint_sighting_map.png";
                case WaypointType.Imported:
                    return "waypoint_imported_map.png";
                case WaypointType.GearChange:
                    return "waypoint_gear_change_map.png";
                case WaypointType.Ralvitor:
                    return "waypoint_ralvitor_map.png";
                case WaypointType.VirtualRod:
                    return "waypoint_vr_map.png";
                default:
                    throw new NotImplementedException("Image missing for waypoint type");
            }
        }

        /// <summary>
        /// Map image for this waypoint's type; throws NotImplementedException for 0 or for a type
        /// without a case.
        /// </summary>
        public string GetImageName()
        {
            return WaypointImageForType(WaypointType);
        }
    }
}
