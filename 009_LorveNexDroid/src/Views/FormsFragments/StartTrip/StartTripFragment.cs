/*
 * Declares the start-trip Forms fragment, which is added to the back stack. It also declares a
 * container activity that uses its own layout and turns the back button into a view model close
 * command instead of the default back handling.
 */
using System.Linq;
using AndroidX.Fragment.App;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Forms.Views.Trip;
using LorveNex.Droid.Views.FormsFragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace LorveNex.Droid.Views.FormsFragments.StartTrip
{
    /// <summary>
    /// Start trip fragment.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.home_fragment_content,
        false,
        PopBackStack = MvxPopBackStack.PopThis,
        AddToBackStack = true)]
    public class StartTripFragment : FormsFragmentBase<StartTripPage, StartTripViewModel>
    {}

    public class StartTripContainerActivity : ActivityBase<StartTripContainerViewModel>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_starttrip);
        }

        /// <summary>
        /// base.OnBackPressed is never called. If the fragment manager has fragments, only the
        /// first one in its list is checked. If that fragment is not an MvxFragment with a
        /// ViewModelBase, nothing happens. If there are no fragments, the activity's own view model
        /// is closed.
        /// </summary>
        public override void OnBackPressed()
        {
            if (SupportFragmentManager != null &&
                SupportFragmentManager.Fragments?.Any() == true)
            {

                var fragment = SupportFragmentManager.Fragments.First();

                if (fragment is MvxFragment mvxFragment && 
                    mvxFragment.ViewModel is ViewModelBase viewmodel)
                {
                    viewmodel?.CloseCommand?.Execute();
                }
            }
            else
            {
                ViewModel?.CloseCommand?.Execute();
            }
        }
    }
}
