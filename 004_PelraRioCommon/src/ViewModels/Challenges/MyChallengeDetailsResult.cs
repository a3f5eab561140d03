/*
 * Wraps one read-only Accepted flag, which is fixed when the instance is constructed.
 */
namespace PelraRio.Common.ViewModels.Challenges
{
    public class MyChallengeDetailsResult
    {
        public bool Accepted { get; }

        public MyChallengeDetailsResult(bool accepted)
        {
            Accepted = accepted;
        }
    }
}
