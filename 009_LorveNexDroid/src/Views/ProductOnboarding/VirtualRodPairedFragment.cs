using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.Views.ProductOnboarding
{
    /// <summary>
    /// The virtual rod's "paired" onboarding page; all behaviour comes from the base command
    /// fragment, as for the other virtual rod pages.
    /// </summary>
    public class VirtualRodPairedFragment : BaseCommandFragment<VirtualRodPairedViewModel>
    {
    }
}
