/*
 * Hosts the nearest-water selection screens and sends back presses to whichever of its fragments
 * are visible, in place of the default activity handling.
 */
using System.Linq;
using Android.OS;
using PelraRio.Common.ViewModels.FishMode;
using AndroidX.Fragment.App;
using LorveNex.Droid.Views.Fragments.Toolkit;
using MvvmCross.Platforms.Android.Views;

namespace LorveNex.Droid.Views.Fragments.StartTrip
{
    public class NearestWaterSelectionContainerActivity : ActivityBase<NearestWaterSelectionContainerViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.activity_nearest_water_container);
        }
        
        /// <summary>
        /// base.OnBackPressed is never called, so leaving the screen depends on the visible
        /// NearestWaterSelectionFragment or WaterToolkitFragment handlers. When both are visible,
        /// each one gets the call in fragment-manager order.
        /// </summary>
        public override void OnBackPressed()
        {
            var fragments = SupportFragmentManager.Fragments.Where(a => a.IsVisible).ToList();
            foreach (var fragment in fragments)
            { 
                if(fragment is NearestWaterSelectionFragment waterSelect)
                    waterSelect.OnSoftBackPressed(); 
                if(fragment is WaterToolkitFragment toolkit)
                    toolkit.OnSoftBackPressed(); 
            }
        }
    }
}
