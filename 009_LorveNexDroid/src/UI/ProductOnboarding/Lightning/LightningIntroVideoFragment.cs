/*
 * Specializes BaseVideoFragment for LightningIntroVideoViewModel; all layout and behavior come
 * from the base class.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Lightning;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Lightning
{
    public class LightningIntroVideoFragment : BaseVideoFragment<LightningIntroVideoViewModel>
    {

    }
}
