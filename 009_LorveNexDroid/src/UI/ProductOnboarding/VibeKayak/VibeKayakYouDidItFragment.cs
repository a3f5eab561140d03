/*
 * Presents the VibeKayak you-did-it step on the shared command screen without changes.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.VibeKayak
{
    public class VibeKayakYouDidItFragment : BaseCommandFragment<VibeKayakYouDidItViewModel> { }
}
