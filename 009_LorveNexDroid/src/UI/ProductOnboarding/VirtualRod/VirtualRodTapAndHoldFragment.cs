/*
 * Customises the shared command screen for the VirtualRod tap-and-hold step. The image uses FitEnd
 * scaling and grows from its centre on entry. The command text grows while dropping into place.
 * The details text only drops into place.
 */
using Android.Views.Animations;
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodTapAndHoldFragment : BaseCommandFragment<VirtualRodTapAndHoldViewModel>
    {
        /// <summary>
        /// FitEnd fits the image inside its view, keeps its aspect ratio, and aligns it to the
        /// bottom-right corner.
        /// </summary>
        protected override Android.Widget.ImageView.ScaleType ImageScaleType => Android.Widget.ImageView.ScaleType.FitEnd;

        protected override void AnimateCommandImage()
        {
            var animSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };

            // Scales from 10% to full size about the view's centre, matching the entrance used on
            // the Bullseye pairing screen.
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

            // The scale and translate run together in one set and share the set's 650 ms duration
            // and ease-in-out interpolator.
            animSet.AddAnimation(new ScaleAnimation(0.1F, 1F, 0.1F, 1F, Dimension.RelativeToSelf, 0.5F, Dimension.RelativeToSelf, 0.5F));

            // Starts 2.5 of the text view's own heights above its laid-out spot and moves down to
            // it.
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
