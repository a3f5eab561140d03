/*
 * Shows the VirtualRod start-fishing step on the shared introduction screen, changing only the
 * header font size, which is set to 35.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodStartFishingFragment : BaseIntroductionFragment<VirtualRodStartFishingViewModel>
    {
        protected override float HeaderFontSize => 35f;
    }
}
