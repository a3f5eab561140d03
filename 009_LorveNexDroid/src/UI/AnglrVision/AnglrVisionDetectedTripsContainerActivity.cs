/*
 * Hosts the detected-trips screens in a portrait-only activity whose layout holds the fragment
 * container that the trip list and trip editor are presented into. A back press goes to the first
 * fragment in the support fragment manager when that fragment is a trip editor, and closes the
 * activity's view model when no fragment is attached.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Fragment.App;
using PelraRio.Common.ViewModels.AnglrVision;
using LorveNex.Droid.Views;
using LorveNex.Droid.Views.Fragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Xamarin.Forms.Platform.Android;

namespace LorveNex.Droid.UI.AnglrVision
{
    [MvxActivityPresentation]
    [Activity(ConfigurationChanges = ConfigChanges.UiMode, MainLauncher = false, Theme = "@style/LorveNexTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AnglrVisionDetectedTripsContainerActivity : ActivityBase<AnglrVisionDetectedTripsContainerViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.anglr_vision_detected_trips_container_activity);
        }

        public override void OnBackPressed()
        {
            // base.OnBackPressed is not called in either branch, so the system's default back
            // handling never runs from here.
            if (SupportFragmentManager.Fragments.Any())
            {
                var currentFragment = SupportFragmentManager.Fragments.First();
                switch (currentFragment)
                {
                    case EditAnglrVisionTripFragment editTripFragment:
                        editTripFragment.OnSoftBackPressed();
                        break;
                }
            }
            else
            {
                ViewModel.CloseCommand.Execute();
            }
        }
    }
}
