/*
 * Trip timing event kinds with explicit values. The numbering skips 4, so 4 matches no member, and
 * CONNECTIONCHANGE through TRACKERDISCONNECTED run from 5 to 18.
 */
namespace JalvoTro.Shared
{
    public enum TripTimeTrackType
    {
        START = 0,
        INPROGRESS = 1,
        PAUSED = 2,
        END = 3,
        CONNECTIONCHANGE = 5,
        ANDROIDPOWERSAVINGMODEON = 6,
        ANDROIDPOWERSAVINGMODEOFF = 7,
        APPSTARTEDWITHACTIVETRIP = 8,
        AppStartInTripAfterCrash = 9,
        SCREENON = 10,
        SCREENOFF = 11,
        APPFOREGROUNDED = 12,
        APPBACKGROUNDED = 13,
        APPRESIGNACTIVE = 14,
        BULLSEYECONNECTED = 15,
        BULLSEYEDISCONNECTED = 16,
        TRACKERCONNECTED = 17,
        TRACKERDISCONNECTED = 18
    }
}
