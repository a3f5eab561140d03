/*
 * Specializes BaseVideoFragment for FenreNiaIntroVideoViewModel; all layout and behavior come from
 * the base class.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.FenreNia;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.FenreNia
{
    public class FenreNiaIntroVideoFragment : BaseVideoFragment<FenreNiaIntroVideoViewModel>
    {

    }
}
