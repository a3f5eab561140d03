/*
 * Trip modes run from 1 to 3; VesselType keeps 0 for Unknown and 1 for None.
 */
namespace JalvoTro.Shared.Enums
{
    public enum TripMode
    {
        OnFoot = 1,
        Paddle,
        Motor
    }

    public enum VesselType
    {
        Unknown = 0,
        None = 1,
        Kayak,
        Canoe,
        BassBoat,
        Other
    }
}
