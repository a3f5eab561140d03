/*
 * A Tournament that also carries the number of catches a participant is meant to reach.
 */
namespace PelraRio.Domain.Tournaments
{
    public class Challenge : Tournament
    {
        public int TargetCatchCount { get; set; }
    }
}
