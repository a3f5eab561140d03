/*
 * Builds an onboarding screen in code: a bold header, a centered details line, a content area and
 * a call-to-action button, added to containers that the base fragment supplies. OnCreateView lets
 * the base build its view first. It then creates the header, details, button and content area in
 * that order, because each later view is placed using the ids of earlier ones. Bindings tie the
 * texts, colors, button visibility and button command to the view model. StartAnimations slides
 * the texts up and grows the content area into view, and subclasses can change the header size or
 * any single animation.
 */
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using PelraRio;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using LorveNex.Droid.Extensions;
using MvvmCross.Binding.BindingContext;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    public class BaseContentFragment<T> : BaseProductOnboardingFragment<T> where T : BaseContentViewModel
    {
        protected TextView HeaderTextView;
        protected TextView DetailsTextView;
        protected Button CallToActionButton;
        protected ConstraintLayout ContentContainer;

        /// <summary>
        /// Read once, when the header is created, so an override only affects views built after it;
        /// the value is in scaled pixels because TextView.TextSize takes sp.
        /// </summary>
        protected virtual float HeaderFontSize => 34f;
        /// <summary>
        /// Reads the button's id, so it only works once SetupCallToActionButton has run inside
        /// OnCreateView.
        /// </summary>
        protected override int? MainContentLayoutAboveId => CallToActionButton.Id;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            SetupHeaderLabel();
            SetupDetailsLabel();
            SetupCallToActionButton();
            // Comes last because the content area is placed below the details text and above the
            // button, and both need ids by then.
            SetupContentContainer();

            return view;
        }

        protected override void StartAnimations()
        {
            base.StartAnimations();

            AnimateHeaderText();
            AnimateDetailsText();
            AnimateContent();
        }

        protected virtual void AnimateHeaderText()
        {
            // Passing true makes the set's interpolator apply to every child animation; FillAfter
            // keeps the end position after the 650 ms run finishes.
            var animationSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };
            // Y goes from 4.0 to 0.0 of the view's own height: a 30 px tall header starts 120 px
            // below its place and slides up into it, with no x movement.
            animationSet.AddAnimation(new TranslateAnimation(
                Dimension.RelativeToSelf, 0.0f, Dimension.RelativeToSelf, 0.0f, Dimension.RelativeToSelf, 4.0f,
                Dimension.RelativeToSelf, 0.0f));

            HeaderTextView.StartAnimation(animationSet);
        }

        protected virtual void AnimateDetailsText()
        {
            var animationSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };
            animationSet.AddAnimation(new TranslateAnimation(
                Dimension.RelativeToSelf, 0.0f, Dimension.RelativeToSelf, 0.0f, Dimension.RelativeToSelf, 4.0f,
                Dimension.RelativeToSelf, 0.0f));
            // Fades in from fully transparent while it slides, unlike the header, which only
            // slides.
            animationSet.AddAnimation(new AlphaAnimation(0, 1));

            DetailsTextView.StartAnimation(animationSet);
        }

        protected virtual void AnimateContent()
        {
            var animationSet = new AnimationSet(true)
            {
                FillAfter = true,
                Duration = 650,
                Interpolator = new AccelerateDecelerateInterpolator()
            };
            // Grows from 40% to full size around a pivot at the horizontal center of the bottom
            // edge, so the area expands upward and outward from its base.
            animationSet.AddAnimation(new ScaleAnimation(0.4f, 1f, 0.4f, 1f,
                Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 1f));
            animationSet.AddAnimation(new AlphaAnimation(0, 1));

            ContentContainer.StartAnimation(animationSet);
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            var set = BindingSet;

            // Targets this fragment's own property rather than the button, because the bound color
            // has to reach SetTextColor through that property's setter.
            set.Bind(this)
                .For(v => v.CallToActionButtonTextColor)
                .To(vm => vm.CallToActionButtonTextColor);

            set.Bind(HeaderTextView)
               .To(vm => vm.HeaderText);

            set.Bind(DetailsTextView)
               .To(vm => vm.DetailsText);

            set.Bind(CallToActionButton)
               .To(vm => vm.CallToActionCommand);

            set.Bind(CallToActionButton)
               .For(v => v.Text)
               .To(vm => vm.CallToActionButtonText);

            // The Visibility converter turns the view model's flag into a view visibility value.
            set.Bind(CallToActionButton)
               .For("Visibility")
               .To(vm => vm.ShowCallToActionButton)
               .WithConversion("Visibility");

            // The NativeColor conversion gives the text view a platform color for its TextColor;
            // the details text below uses the same source color.
            set.Bind(HeaderTextView)
               .For("TextColor")
               .To(vm => vm.ContentTextColor)
               .WithConversion("NativeColor");

            set.Bind(DetailsTextView)
               .For("TextColor")
               .To(vm => vm.ContentTextColor)
               .WithConversion("NativeColor");

            return true;
        }

        protected override void ProductInformationSet(ProductOnboardingBundle productInfo)
        {
            base.ProductInformationSet(productInfo);
            // Paints the button with the product's accent color, parsed from its hex string; this
            // is set directly, not through a binding, each time product information arrives.
            CallToActionButton.SetBackgroundColor(productInfo.BrandAccentColorHex.ToColor().ToNative());
        }

        private void CallToActionButtonTextColorSet(System.Drawing.Color color)
        {
            CallToActionButton.SetTextColor(color.ToNative());
        }

        #region UI Setup

        private void SetupHeaderLabel()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            // Sits under the base fragment's header image with a 30 dp gap, so HeaderImageView
            // must already have its id when this runs.
            layoutParams.AddRule(LayoutRules.Below, HeaderImageView.Id);
            layoutParams.SetMargins(0, (int)Context.PixelsFromDP(30f), 0, 0);

            HeaderTextView = new TextView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams,
                Gravity = GravityFlags.Center,
                TextSize = HeaderFontSize
            };

            HeaderTextView.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
            MainViewContainer.AddView(HeaderTextView);
        }

        private void SetupDetailsLabel()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.AddRule(LayoutRules.Below, HeaderTextView.Id);
            // The 15 dp side margins keep longer details text away from the screen edges.
            layoutParams.SetMargins((int)Context.PixelsFromDP(15), (int)Context.PixelsFromDP(10), 
                                    (int)Context.PixelsFromDP(15), 0);

            DetailsTextView = new TextView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 16f,
                Gravity = GravityFlags.Center
            };

            MainViewContainer.AddView(DetailsTextView);
        }

        private void SetupContentContainer()
        {
            var layoutParams  = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                                                                ViewGroup.LayoutParams.MatchParent);
            // Match-parent size combined with the Below and Above rules stretches the container
            // over the space between the details text and the button.
            layoutParams.AddRule(LayoutRules.Below, DetailsTextView.Id);
            layoutParams.AddRule(LayoutRules.Above, CallToActionButton.Id);

            ContentContainer = new ConstraintLayout(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams
            };

            MainViewContainer.AddView(ContentContainer);
        }

        private void SetupCallToActionButton()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                                                               (int)Context.PixelsFromDP(50f));
            // The button goes into the outer container rather than the main one and sits at its
            // bottom, with 20 dp side margins and a 25 dp bottom margin.
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            layoutParams.SetMargins((int)Context.PixelsFromDP(20f), 0, (int)Context.PixelsFromDP(20f), (int)Context.PixelsFromDP(25));

            CallToActionButton = new Button(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 20f,
            };

            // Shows the button text in the case the view model supplies instead of forcing
            // capitals.
            CallToActionButton.SetAllCaps(false);
            CallToActionButton.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);

            OuterViewContainer.AddView(CallToActionButton);
        }
        #endregion

        /// <summary>
        /// Target of the text color binding: the getter rebuilds a color from the button's current
        /// ARGB int, and the setter pushes the new value onto the button.
        /// </summary>
        public System.Drawing.Color CallToActionButtonTextColor { get => System.Drawing.Color.FromArgb(CallToActionButton.CurrentTextColor); set => CallToActionButtonTextColorSet(value); }
    }
}
