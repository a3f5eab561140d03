using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Purchasing;
using PelraRio.Forms.Views.Purchasing;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Purchasing
{
    /// <summary>
    /// Upsell fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class UpsellFragment : FormsFragmentBase<UpsellPage, UpsellWebViewViewModel>
    {
    }
}
