/*
 * Defines the branded onboarding screens for one product. The tap-and-hold command screen
 * overrides three animation hooks of BaseCommandFragment so that the image, command text and
 * details text enter with scale and slide effects. The two gear-change waypoint screens only tie
 * their view models to the shared base fragments. The start-fishing introduction enlarges its
 * header text.
 */
using Android.Views;
using Android.Views.Animations;
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using FFImageLoading;
using FFImageLoading.Transformations;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.ProductOnboarding.Base;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.UI.ProductOnboarding.Bullseye
{
    public class BullseyeTapAndHoldFragment : BaseCommandFragment<BullseyeTapAndHoldViewModel>
    {
        protected override void AnimateCommandImage()
        {
            // Like the other two hooks, this one runs for 650 ms with a shared ease in-out
            // interpolator and keeps its last frame when done.
            var set = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };
            
            // Grows the image from 10% to full size about its centre.
            set.AddAnimation(new ScaleAnimation(
                .1f, 1.0f, .1f, 1.0f,
                Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f
            ));
            
            ImageView.StartAnimation(set);
        }
        
        protected override void AnimateCommandText()
        {
            var set = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };
            
            // The text grows from 10% about its centre while it slides into place.
            set.AddAnimation(new ScaleAnimation(
                .1f, 1.0f, .1f, 1.0f,
                Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f
            ));
            
            // Y starts at -2.5 of the view's own height, so a 40 px tall label begins 100 px above
            // its resting place and drops down.
            set.AddAnimation(new TranslateAnimation(
                Dimension.RelativeToSelf, 0.0f, 
                Dimension.RelativeToSelf, 0.0f, 
                Dimension.RelativeToSelf, -2.50f, 
                Dimension.RelativeToSelf, 0.0f
                )
            );
            
            CommandTextView.StartAnimation(set);
        }
        
        protected override void AnimateDetailsText()
        {
            var set = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };
            
            // The same 2.5-height drop as the command text, without scaling, so the two labels
            // arrive together.
            set.AddAnimation(new TranslateAnimation(
                    Dimension.RelativeToSelf, 0.0f, 
                    Dimension.RelativeToSelf, 0.0f, 
                    Dimension.RelativeToSelf, -2.50f, 
                    Dimension.RelativeToSelf, 0.0f
                )
            );
            
            DetailsTextView.StartAnimation(set);
        }
    }
    
    /// <summary>
    /// Adds no behaviour: the class only gives the base waypoint layout its own view model type.
    /// </summary>
    public class BullseyeEmptyGearChangeWaypointFragment : BaseEmptyGearChangeWaypointFragment<BullseyeEmptyGearChangeWaypointViewModel>
    {
    }

    public class BullseyeStartFishingFragment : BaseIntroductionFragment<BullseyeStartFishingViewModel>
    {
        /// <summary>
        /// Raises the header from the default 20 to 35.
        /// </summary>
        protected override float HeaderFontSize => 35;
    }
    
    public class BullseyePopulatedGearChangeWaypointFragment : BasePopulatedGearChangeWaypointFragment<BullseyePopulatedGearChangeWaypointViewModel>
    {
    }
}
