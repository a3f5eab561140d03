/*
 * Date-based phase of a tournament, as computed by Tournament.Status.
 */
namespace PelraRio.Domain.Tournaments
{
    public enum TournamentStatus
    {
        Upcoming,
        Live,
        Ended
    }
}
