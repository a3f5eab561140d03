/*
 * Plays the wilderness introduction video by giving the base video step a fixed remote MP4
 * address.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Wilderness
{
    public class WildernessIntroVideoViewModel : BaseVideoViewModel
    {
        #region properties
        public override string VideoUrl => "https://media.example/public-videos/WildernessIntro.mp4";
        #endregion
    }
}
