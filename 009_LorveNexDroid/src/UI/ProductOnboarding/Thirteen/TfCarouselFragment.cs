/*
 * Specializes BaseCarouselFragment for TfCarouselViewModel, adding nothing, so the base defines
 * everything.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.FenveTro;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Thirteen
{
    public class TfCarouselFragment : BaseCarouselFragment<TfCarouselViewModel>
    {

    }
}
