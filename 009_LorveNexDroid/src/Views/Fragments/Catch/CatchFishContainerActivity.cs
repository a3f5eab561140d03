/*
 * Hosts the catch-fish screens and decides what the hardware back button does. When the support
 * fragment manager holds any fragment, the first one gets a soft back press if it is a
 * species-selection or catch fragment. With no fragments, the view model's close command runs
 * instead.
 */
using LorveNex.Droid.Views.Fragments.StartTrip;
using AndroidX.Fragment.App;
using PelraRio.Common.ViewModels.FishMode.CatchFish;
using MvvmCross.Commands;
using System.Linq;

namespace LorveNex.Droid.Views.Fragments.Catch
{

    public class CatchFishContainerActivity : ActivityBase<CatchFishContainerViewModel>
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.catch_fish_container_activity);
        }

        public override void OnBackPressed()
        {
            // Base OnBackPressed is never called, so if the first fragment is some other type the
            // press does nothing.
            if (SupportFragmentManager.Fragments.Any())
            {
                var fragment = SupportFragmentManager.Fragments.First();

                if (fragment is SelectSpeciesFragment speciesFragment)
                {
                    speciesFragment.OnSoftBackPressed();
                }
                else if (fragment is CatchFishFragment catchFragment)
                {
                    catchFragment.OnSoftBackPressed();
                }
            }
            else
            {
                ((IMvxCommand)ViewModel.CloseCommand).Execute();
            }
        }
    }
}
