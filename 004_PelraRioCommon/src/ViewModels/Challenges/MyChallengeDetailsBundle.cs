using PelraRio.Common.ViewModels.Common;

namespace PelraRio.Common.ViewModels.Challenges
{
    /// <summary>
    /// Navigation data for the challenge details page.
    /// </summary>
    public class MyChallengeDetailsBundle
    {
        public bool FromShare { get; set; }
    }
}
