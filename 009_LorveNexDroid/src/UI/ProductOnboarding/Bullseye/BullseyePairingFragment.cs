/*
 * Customises three entrance animations of the shared command screen for the Bullseye pairing step,
 * using the generic command view model. The image grows from its centre. The command text grows
 * while dropping into place. The details text drops into place.
 */
using Android.Views.Animations;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Bullseye
{
    public class BullseyePairingFragment : BaseCommandFragment<BaseCommandViewModel>
    {
        protected override void AnimateCommandImage()
        {
            var animSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };

            // Scales from 10% to full size about the view's centre, with pivot 0.5, 0.5 relative
            // to the view itself.
            animSet.AddAnimation(new ScaleAnimation(0.1F, 1F, 0.1F, 1F, Dimension.RelativeToSelf, 0.5F, Dimension.RelativeToSelf, 0.5F));
            ImageView.StartAnimation(animSet);
        }

        protected override void AnimateCommandText()
        {
            var animSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };

            animSet.AddAnimation(new ScaleAnimation(0.1F, 1F, 0.1F, 1F, Dimension.RelativeToSelf, 0.5F, Dimension.RelativeToSelf, 0.5F));

            // Both animations in the set run together, so the text grows while moving down from
            // 2.5 of its own heights above to its position.
            animSet.AddAnimation(new TranslateAnimation(Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, -2.5F, Dimension.RelativeToSelf, 0F));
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

            // Same drop as the command text, but without the scaling.
            animSet.AddAnimation(new TranslateAnimation(Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, 0F, Dimension.RelativeToSelf, -2.5F, Dimension.RelativeToSelf, 0F));
            DetailsTextView.StartAnimation(animSet);
        }
    }
}
