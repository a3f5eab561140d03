/*
 * Hosts the gear selection fragments in its layout, and each one is presented into its content
 * view. Back presses go to the view model of the first fragment in the support fragment manager
 * when any fragment is attached. With no fragments attached, the activity's own CloseCommand runs
 * instead.
 */
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear;
using Android.OS;
using Android.Content.PM;
using AndroidX.Fragment.App;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    public class SelectGearContainerActivity : ActivityBase<SelectGearContainerViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SelectGearContainerActivity);
        }

        public override void OnBackPressed()
        {
            // Letting the fragment's view model close itself keeps navigation in view-model code
            // instead of the default back handling.
            if (SupportFragmentManager.Fragments.Any())
            {
                // get the first one
                var firstFragment = SupportFragmentManager.Fragments.First();

                // get the view model for this fragment
                var vm = ((firstFragment as MvxFragment)?.ViewModel as ViewModelBase);

                // close that view model
                vm.CloseCommand.Execute();
            }
            else
            {
                ViewModel.CloseCommand.Execute();
            }
        }
    }
}
