/*
 * Shows the rod double-click step in the shared command page with its image anchored to the end,
 * and gives both text labels the same slide-down entrance.
 */
using Android.Views.Animations;
using Android.Widget;
using LorveNex.Droid.UI.ProductOnboarding.Base;
using MvvmCross.Platforms.Android.Views.Fragments;
using AnglrXam = PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodDoubleClickFragment : BaseCommandFragment<AnglrXam.VirtualRodDoubleClickViewModel>
    {
        protected override ImageView.ScaleType ImageScaleType => ImageView.ScaleType.FitEnd;

        protected override void AnimateCommandText()
        {
            // Passing true shares the set's accelerate-decelerate interpolator with its child, and
            // FillAfter holds the label at its end position once the 650 ms run finishes.
            var animation = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = (long)650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };

            // Y goes from -3 to 0 in units of the label's own height, so a 20 px label starts 60
            // px above its place and slides down while X stays fixed.
            animation.AddAnimation(new TranslateAnimation(Dimension.RelativeToSelf, 0f, Dimension.RelativeToSelf, 0f, Dimension.RelativeToSelf, -3f, Dimension.RelativeToSelf, 0f));
            CommandTextView.StartAnimation(animation);
        }

        protected override void AnimateDetailsText()
        {
            var animation = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = (long)650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };

            animation.AddAnimation(new TranslateAnimation(Dimension.RelativeToSelf, 0f, Dimension.RelativeToSelf, 0f, Dimension.RelativeToSelf, -3f, Dimension.RelativeToSelf, 0f));
            DetailsTextView.StartAnimation(animation);
        }
    }
}
