using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Bullseye
{
    /// <summary>
    /// Presents the Bullseye single-click step on the shared command screen without changes.
    /// </summary>
    public class BullseyeSingleClickFragment : BaseCommandFragment<BullseyeSingleClickViewModel> { }
}
