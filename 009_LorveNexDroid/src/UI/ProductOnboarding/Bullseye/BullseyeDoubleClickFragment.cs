/*
 * Replaces two entrance animations of the shared command screen for the Bullseye double-click
 * step. Both the command text and the details text slide down into place over 650 ms with
 * ease-in-out.
 */
using Android.Views.Animations;
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Bullseye
{
    public class BullseyeDoubleClickFragment : BaseCommandFragment<BullseyeDoubleClickViewModel>
    {
        protected override void AnimateCommandText()
        {
            var animSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };

            // The Y delta runs from -3 to 0 in units of the view's own height, so the text starts
            // three heights above its laid-out position and settles there; FillAfter keeps it at
            // the final position.
            animSet.AddAnimation(new TranslateAnimation(Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, -3F, Dimension.RelativeToSelf, 0F));
            CommandTextView.StartAnimation(animSet);
        }

        protected override void AnimateDetailsText()
        {
            var animSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };

            // Same motion as AnimateCommandText, applied to the details view instead.
            animSet.AddAnimation(new TranslateAnimation(Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, -3F, Dimension.RelativeToSelf, 0F));
            DetailsTextView.StartAnimation(animSet);
        }
    }
}
