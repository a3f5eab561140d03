/*
 * Gives the Bullseye paired step's details text its own entrance and keeps the shared command
 * screen's other animations.
 */
using Android.Views.Animations;
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Bullseye
{
    public class BullseyePairedFragment : BaseCommandFragment<BullseyePairedViewModel>
    {
        protected override void AnimateDetailsText()
        {
            var animSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };

            // The Y delta goes from 0.8 to 0 of the view's own height, so the text rises from just
            // below into place over 650 ms.
            animSet.AddAnimation(new TranslateAnimation(Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, 0.8F, Dimension.RelativeToSelf, 0F));
            DetailsTextView.StartAnimation(animSet);
        }
    }
}
