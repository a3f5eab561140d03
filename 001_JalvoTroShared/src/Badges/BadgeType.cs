/*
 * Badge categories with explicit values 0 to 10, each keying one threshold table in BadgeLevels.
 */
namespace JalvoTro.Shared.Badges
{
    public enum BadgeType
    {
        TotalCatches=0,
        TotalTrips=1,
        TotalGearUsed=2,
        TotalSpeciesCaught=3,
        TotalTripsOnFoot=4,
        TotalTripsByMotor=5,
        TotalTripsByPaddle=6,
        TotalSharedTrips=7,
        TotalSharedWaypoints=8,
        TotalSharedCatches=9,
        TotalSharedGear = 10
    }
}
