using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear.Vessels.Kayaks;
using PelraRio.Forms.Views.Kayak;
using LorveNex.Droid.Views.FormsFragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Kayak
{
    /// <summary>
    /// Kayak fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class KayakFragment : FormsFragmentBase<KayakPage, KayakViewModel>
    {
    }
}
