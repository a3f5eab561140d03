/*
 * Specializes BaseCommandFragment for TfYouDidItViewModel with no additions, so the base defines
 * the screen.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.FenveTro;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Thirteen
{
    public class TfYouDidItFragment : BaseCommandFragment<TfYouDidItViewModel>
    {
        
    }
}
