/*
 * Adds a centred text block to the shared content screen for the VibeKayak rewards-redemption
 * step. OnCreateView lets the base build the layout, then creates the text view inside
 * ContentContainer and constrains it there. SetupModelBindings binds that view's text and text
 * colour to the view model.
 */
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.VibeKayak
{
    public class VibeKayakRedeemRewardsFragment : BaseContentFragment<VibeKayakRedeemRewardsViewModel>
    {
        private TextView _contentTextView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // This step uses ContentContainer, so it follows the base call that builds the layout.
            SetupContentTextView();

            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // The view model's colour passes through the NativeColor converter to become a value
            // the Android TextColor property accepts.
            BindingSet.Bind(_contentTextView).For("TextColor").To((VibeKayakRedeemRewardsViewModel vm) => vm.ContentTextColor).WithConversion("NativeColor");
            BindingSet.Bind(_contentTextView).For(v => v.Text).To(vm => vm.RewardsInstructionsText);

            return true;
        }

        private void SetupContentTextView()
        {
            // A width of 0 means match-constraint in ConstraintLayout, so the left and right
            // connections below set the width; the height wraps the text.
            var layoutParams = new AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams(0, AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams.WrapContent);
            
            _contentTextView = new TextView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams,
                Gravity = GravityFlags.Center,
                TextSize = 20F,
            };

            ContentContainer.AddView(_contentTextView);

            // The connections below take effect only when ApplyTo runs at the end, and the using
            // block disposes the set afterwards.
            using (var constraintSet = ContentContainer.GetNewConstraintSet())
            {
                // Pins the top 35 dp below the container's top and each side 20 dp in from its
                // edge, with dp converted to pixels for the current screen density.
                constraintSet.Connect(_contentTextView.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Top, ContentContainer.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Top, (int)ViewExtensions.PixelsFromDP(Context, 35f));
                constraintSet.Connect(_contentTextView.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Left, ContentContainer.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Left, (int)ViewExtensions.PixelsFromDP(Context, 20f));
                constraintSet.Connect(_contentTextView.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Right, ContentContainer.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Right, (int)ViewExtensions.PixelsFromDP(Context, 20f));
                // Keeps the text area at least 150 dp tall, even when the text is short or empty.
                constraintSet.ConstrainMinHeight(_contentTextView.Id, (int)ViewExtensions.PixelsFromDP(Context, 150f));
                constraintSet.ApplyTo(ContentContainer);
            }
        }
    }
}
