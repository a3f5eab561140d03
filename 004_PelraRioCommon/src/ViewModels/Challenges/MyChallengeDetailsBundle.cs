/*
 * Holds a Challenge and a FromShare flag; both can be set after construction.
 */
using PelraRio.Common.ViewModels.Common;
using PelraRio.Domain.Tournaments;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class MyChallengeDetailsBundle
    {
        public Challenge Challenge { get; set; }
        public bool FromShare { get; set; }
    }
}
