using PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.VibeKayak
{
    /// <summary>
    /// Presents the VibeKayak intro video step on the shared video screen without changes.
    /// </summary>
    public class VibeKayakIntroVideoFragment : BaseVideoFragment<VibeKayakIntroVideoViewModel> { }
}
