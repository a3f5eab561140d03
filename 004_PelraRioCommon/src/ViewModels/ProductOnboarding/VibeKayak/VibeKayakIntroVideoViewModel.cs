/*
 * Points the intro video step at one fixed remote MP4; the rest comes from BaseVideoViewModel.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak
{
    public class VibeKayakIntroVideoViewModel : BaseVideoViewModel
    {
        public override string VideoUrl => "https://media.example/public-videos/PureIntro.mp4";
    }
}
