/*
 * Points the intro video step at one fixed remote MP4; playback itself comes from
 * BaseVideoViewModel.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.FenreNia
{
    public class FenreNiaIntroVideoViewModel : BaseVideoViewModel
    {
        public override string VideoUrl => "https://media.example/public-videos/FenreniaIntro.mp4";
    }
}
