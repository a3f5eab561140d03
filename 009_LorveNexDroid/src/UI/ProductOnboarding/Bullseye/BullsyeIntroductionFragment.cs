using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Bullseye
{
    /// <summary>
    /// Presents the Bullseye introduction step on the shared introduction screen without changes.
    /// </summary>
    public class BullsyeIntroductionFragment : BaseIntroductionFragment<BullseyeIntroductionViewModel> { }
}
