/*
 * Specializes BaseCommandFragment for AlreviaYouDidItViewModel with no additions, so the base
 * defines the screen.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Alrevia;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Alrevia
{
    public class AlreviaYouDidItFragment : BaseCommandFragment<AlreviaYouDidItViewModel>
    {
        
    }
}
