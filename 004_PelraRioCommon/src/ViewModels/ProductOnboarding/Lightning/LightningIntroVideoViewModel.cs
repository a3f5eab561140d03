/*
 * Points the intro video step at one fixed remote MP4; all other video behaviour is inherited.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Lightning
{
    public class LightningIntroVideoViewModel : BaseVideoViewModel
    {
        public override string VideoUrl => "https://media.example/public-videos/Lightning.mp4";
    }
}
