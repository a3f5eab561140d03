/*
 * Points the intro video step at one fixed remote MP4; everything else comes from
 * BaseVideoViewModel.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.FenveTro
{
    public class TfIntroVideoViewModel : BaseVideoViewModel
    {
        public override string VideoUrl => "https://media.example/public-videos/13FishingIntro.mp4";
    }
}
