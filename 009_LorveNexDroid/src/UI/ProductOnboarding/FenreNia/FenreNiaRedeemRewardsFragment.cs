/*
 * Adds a centered instruction text view to the content area that BaseContentFragment builds for
 * FenreNiaRedeemRewardsViewModel. OnCreateView has the base create the hierarchy and
 * ContentContainer first, then inserts the text view there and constrains it. SetupModelBindings
 * ties the view's text and color to the view model, so it depends on _contentTextView having been
 * created.
 */
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using LorveNex.Droid.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.ProductOnboarding.FenreNia;
using LorveNex.Droid.UI.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.FenreNia
{
    public class FenreNiaRedeemRewardsFragment : BaseContentFragment<FenreNiaRedeemRewardsViewModel>
    {
        #region UI Properties

        /// <summary>
        /// Created in SetupContentTextView and then targeted by both bindings below.
        /// </summary>
        private TextView _contentTextView;

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            SetupContentTextView();

            return view;
        }

        #endregion

        #region Model Bindings

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // ContentTextColor passes through the NativeColor converter so the view model's color
            // becomes an Android color for TextColor.
            BindingSet.Bind(_contentTextView).For("TextColor").To(vm => vm.ContentTextColor).WithConversion("NativeColor");
            BindingSet.Bind(_contentTextView).For(v => v.Text).To(vm => vm.RewardsInstructionsText);

            return true;
        }

        #endregion

        #region Setup Views

        private void SetupContentTextView()
        {
            // Width 0 means match constraints, so the view stretches between its left and right
            // anchors rather than wrapping its text.
            var textParams = new ConstraintLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent);
            // GenerateViewId is needed because ConstraintSet refers to views by Id, and a view
            // built in code has none.
            _contentTextView = new TextView (Context) 
            {
                Id = View.GenerateViewId(),
                LayoutParameters = textParams,
                Gravity = GravityFlags.Center,
                TextSize = 20f
            };
            ContentContainer.AddView(_contentTextView);

            using (var set = ContentContainer.GetNewConstraintSet())
            {
                set.Connect(_contentTextView.Id, (int)ConstraintSet.Top, ContentContainer.Id, (int)ConstraintSet.Top, (int)Context.PixelsFromDP(35));
                set.Connect(_contentTextView.Id, (int)ConstraintSet.Left, ContentContainer.Id, (int)ConstraintSet.Left, (int)Context.PixelsFromDP(20));
                set.Connect(_contentTextView.Id, (int)ConstraintSet.Right, ContentContainer.Id, (int)ConstraintSet.Right, (int)Context.PixelsFromDP(20));
                // A 150 dp minimum keeps the block from collapsing when the bound text is short or
                // empty.
                set.ConstrainMinHeight(_contentTextView.Id, (int)Context.PixelsFromDP(150));
                set.ApplyTo(ContentContainer);
            }
        }

        #endregion
    }
}
