/*
 * Provides list items for waypoints. WaypointItem derives a display name and an icon file name
 * from an optional waypoint type. HistoricWaypointItem adds a list item kind and an on/off flag
 * that notifies bound views when it changes. When a type is given, its description replaces any
 * passed name. Without a type, the name is used as given and no icon file name is set.
 */
using JalvoTro.Shared;
using PelraRio.Common.Extensions;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class HistoricWaypointItem : WaypointItem
    {
        bool _waypointOn;
        /// <summary>
        /// Fixed at construction, so WaypointOn is the only state here that changes afterwards.
        /// </summary>
        public readonly HistoricWaypointsListItemType ListItemType;

        public HistoricWaypointItem(HistoricWaypointsListItemType type, WaypointType? waypointType, bool waypointOn, string name = null) : base(waypointType, name)
        {
            ListItemType = type;
            _waypointOn = waypointOn;
        }

        public bool WaypointOn
        {
            get { return _waypointOn; }
            set
            {
                // SetProperty raises change notification only when the value actually differs.
                SetProperty(ref _waypointOn, value);
            }
        }
    }
    public class WaypointItem : MvvmCross.ViewModels.MvxViewModel
    {
        public readonly WaypointType? WaypointType;
        public string Name { get; }
        public string IconFileName { get; }
        /// <summary>
        /// This is a per-instance field rather than a constant, so it can be reassigned, and every
        /// item starts with the same glyph.
        /// </summary>
        public char FontMapMarkerIcon = '\uf3c5';

        public WaypointItem(WaypointType? waypointType, string name = null)
        {
            WaypointType = waypointType;
            // When a type is present, the name argument is ignored.
            Name = waypointType.HasValue ? waypointType.Value.GetDescription() : name;

            if (waypointType.HasValue)
            {
                // A type without a case leaves IconFileName null. Most file names follow waypoint_
                // plus the type, for example BoatLaunch gives "waypoint_boat_launch". GearChange
                // and VirtualRod use different names.
                switch(waypointType.Value)
                {
                    case JalvoTro.Shared.WaypointType.HoneyHole:
                        IconFileName = "waypoint_honey_hole";
                        break;
                    case JalvoTro.Shared.WaypointType.Structure:
                        IconFileName = "waypoint_structure";
                        break;
                    case JalvoTro.Shared.WaypointType.Vegetation:
                        IconFileName = "waypoint_vegetation";
                        break;
                    case JalvoTro.Shared.WaypointType.Custom:
                        IconFileName = "waypoint_custom";
                        break;
                    case JalvoTro.Shared.WaypointType.Shelf:
                        IconFileName = "waypoint_shelf";
                        break;
                    case JalvoTro.Shared.WaypointType.Rock:
                        IconFileName = "waypoint_rock";
                        break;
                    case JalvoTro.Shared.WaypointType.Catch:
                        IconFileName = "waypoint_catch";
                        break;
					case JalvoTro.Shared.WaypointType.Photo:
						IconFileName = "waypoint_photo";
						break;
					case JalvoTro.Shared.WaypointType.AccessPoint:
						IconFileName = "waypoint_access_point";
						break;
					case JalvoTro.Shared.WaypointType.Bait:
						IconFileName = "waypoint_bait";
						break;
					case JalvoTro.Shared.WaypointType.BoatLaunch:
						IconFileName = "waypoint_boat_launch";
						break;
					case JalvoTro.Shared.WaypointType.Dock:
						IconFileName = "waypoint_dock";
						break;
					case JalvoTro.Shared.WaypointType.Marina:
						IconFileName = "waypoint_marina";
						break;
					case JalvoTro.Shared.WaypointType.Sighting:
						IconFileName = "waypoint_sighting";
						break;
					case JalvoTro.Shared.WaypointType.Bullseye:
						IconFileName = "waypoint_bullseye";
						break;
					case JalvoTro.Shared.WaypointType.Smart:
						IconFileName = "waypoint_smart";
						break;
					case JalvoTro.Shared.WaypointType.Hookset:
						IconFileName = "waypoint_hookset";
						break;
					case JalvoTro.Shared.WaypointType.Imported:
						IconFileName = "waypoint_imported";
						break;
					case JalvoTro.Shared.WaypointType.GearChange:
						IconFileName = "gear_change_waypoint_large";
						break;
                    case JalvoTro.Shared.WaypointType.Ralvitor:
						IconFileName = "waypoint_ralvitor";
						break;
					case JalvoTro.Shared.WaypointType.VirtualRod:
						IconFileName = "waypoint_vr";
						break;
				}
			}
        }
    }
}
