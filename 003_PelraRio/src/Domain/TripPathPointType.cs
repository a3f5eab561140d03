/*
 * Kinds of points recorded along a trip path: start, in progress, paused, end and tackle change.
 */
namespace PelraRio.Domain
{
    public enum TripPathPointType
    {
        START,
        INPROGRESS,
        PAUSED,
        END,
        TACKLECHANGE
    }
}
