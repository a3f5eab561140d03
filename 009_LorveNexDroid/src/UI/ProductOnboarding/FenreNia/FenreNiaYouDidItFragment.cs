/*
 * Specializes BaseCommandFragment for FenreNiaYouDidItViewModel with no additions, so the base
 * defines the screen.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.FenreNia;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.FenreNia
{
    public class FenreNiaYouDidItFragment : BaseCommandFragment<FenreNiaYouDidItViewModel>
    {
        
    }
}
