using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Filters;
using PelraRio.Forms.Views.Filters;
using LorveNex.Droid.Views.FormsFragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.FormsFragments.Filters
{
    /// <summary>
    /// Filters fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class FiltersFragment : FormsFragmentBase<FiltersPage, FiltersViewModel>
    {
    }
}
