/*
 * Specializes BaseCarouselFragment for LightningCarouselViewModel, adding nothing, so the base
 * defines everything.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Lightning;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Lightning
{
    public class LightningCarouselFragment : BaseCarouselFragment<LightningCarouselViewModel>
    {

    }
}
