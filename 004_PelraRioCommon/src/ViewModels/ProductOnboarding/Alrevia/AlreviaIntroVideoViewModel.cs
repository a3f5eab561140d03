/*
 * Supplies the fixed video address that the shared onboarding video page plays.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Alrevia
{
    public class AlreviaIntroVideoViewModel : BaseVideoViewModel
    {
        public override string VideoUrl => "https://media.example/public-videos/intro.mp4";
    }
}
