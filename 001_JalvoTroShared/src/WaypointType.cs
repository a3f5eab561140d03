/*
 * Waypoint kinds stored as long, numbered upward from HoneyHole at 1 in implicit steps through
 * Track at 49, plus FishCaught as a second name for Catch's value 5. Every member except
 * FishCaught carries a Description with display text. Because the values after HoneyHole are
 * implicit, inserting or reordering a member changes the number of every member after it.
 */
using System.ComponentModel;

namespace JalvoTro.Shared
{
    public enum WaypointType : long
    {
        [Description("Honey Hole")]
        HoneyHole = 1,
        [Description("Structure")]
        Structure,
        [Description("Vegetation")]
        Vegetation,
        [Description("Custom")]
        Custom,
        /// <summary>
        /// Catch is 5, the same value FishCaught takes, so converting 5 back to a name with
        /// Enum.ToString may give either name.
        /// </summary>
        [Description("Catch")]
        Catch,
        [Description("Rock")]
        Rock,
        [Description("Shelf")]
        Shelf,
        [Description("Photo")]
        Photo,
        [Description("StartTrip")]
        StartTrip,
        [Description("EndTrip")]
        EndTrip,
        [Description("PauseTrip")]
        PauseTrip,
        [Description("ResumeTrip")]
        ResumeTrip,
        [Description("Hookset")]
        Hookset,
        [Description("Bullseye")]
        Bullseye,
        [Description("Smart")]
        Smart,
        [Description("Access Point")]
        AccessPoint,
        [Description("Bait")]
        Bait,
        [Description("Boat Launch")]
        BoatLaunch,
        [Description("Dock")]
        Dock,
        [Description("Marina")]
        Marina,
        [Description("Sighting")]
        Sighting,
        [Description("Imported")]
        Imported,
        /// <summary>
        /// GearChange (23) and UserGearChange (27) share the description "Gear Change", so that
        /// text alone does not identify the member.
        /// </summary>
        [Description("Gear Change")]
        GearChange,
        [Description("Ralvitor")]
        Ralvitor,
        /// <summary>
        /// The display text is "Virtual", not the member name.
        /// </summary>
        [Description("Virtual")]
        VirtualRod,
        [Description("Boat")]
        Boat,
        [Description("Gear Change")]
        UserGearChange,
        [Description("Camping")]
        Camping,
        [Description("Clinic")]
        Clinic,
        [Description("Fish Cleaning")]
        FishCleaning,
        [Description("General Catch")]
        GeneralCatch,
        [Description("General Fishing")]
        GeneralFishing,
        [Description("Gabion")]
        Gabion,
        [Description("Harbour")]
        Harbour,
        [Description("Hospital")]
        Hospital,
        [Description("Pontoon")]
        Pontoon,
        [Description("Pier")]
        Pier,
        [Description("Jetty")]
        Jetty,
        [Description("Rock Wall")]
        RockWall,
        [Description("House")]
        House,
        [Description("Building")]
        Building,
        [Description("Marsh")]
        Marsh,
        [Description("Blocking Lure")]
        BlockingLure,
        [Description("Still Fishing")]
        StillFishing,
        [Description("Buoy")]
        Buoy,
        [Description("Chairs")]
        Chairs,
        [Description("Sea Birds")]
        SeaBirds,
        [Description("Sonar Recording")]
        SonarRecording,
        /// <summary>
        /// Track holds the last implicit value, 49.
        /// </summary>
        [Description("Track")]
        Track,
        /// <summary>
        /// The name the storage and badge code use for a catch; the same stored number as Catch.
        /// </summary>
        FishCaught = Catch
    }
}
