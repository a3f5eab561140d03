/*
 * Builds the shared screens of the product onboarding flow: an abstract fragment that inflates a
 * common layout, adds a generated header image and fades in the main content, and an introduction
 * subclass that adds a header label, a content label and a bottom call-to-action button.
 * OnCreateView creates every view in code. OnViewCreated then adds the RelativeLayout rules that
 * place MainViewContainer below the header and, if a subclass asks, above another view, so those
 * ids must exist before it runs. The product bundle and button colour reach the views through
 * binding-only properties, whose setters apply the values directly.
 */
using System;
using System.Drawing;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using PelraRio;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using FFImageLoading.Cross;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.Views.Fragments;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using FFImageLoading;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    /// <summary>
    /// Presents every subclass inside the onboarding container view model's host view, with the
    /// given exit animation.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(ProductOnboardingContainerViewModel),
        2131231889,
        ExitAnimation = 2130772005)
    ]
    public abstract class BaseProductOnboardingFragment<T> : FragmentBase<T>
        where T : BaseProductOnboardingViewModel
    {
        protected RelativeLayout MainViewContainer;
        
        protected RelativeLayout OuterViewContainer;
        
        protected ImageView HeaderImageView;
        
        protected MvxCachedImageView BackgroundImageView;
        
        protected ImageView CloseButton;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates without attaching, since the fragment manager attaches the returned view
            // itself.
            View view = inflater.Inflate(2131427619, container, false);
            OuterViewContainer = view.FindViewById<RelativeLayout>(2131231893);
            MainViewContainer = view.FindViewById<RelativeLayout>(2131231892);
            BackgroundImageView = view.FindViewById<MvxCachedImageView>(2131231890);
            CloseButton = view.FindViewById<ImageView>(2131231891);
            // Limits the decoded background bitmap to the container's current height.
            BackgroundImageView.DownsampleHeight = container.Height;
            // Runs inside OnCreateView so the header id exists before subclasses add views that
            // refer to it.
            SetupHeaderImageView();
            return view;
        }
        
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Runs here, not in OnCreateView, because subclasses create the view whose id
            // MainContentLayoutAboveId returns only after the base OnCreateView returns.
            MeasureMainContentView();
            StartAnimations();
        }

        protected virtual bool FadeIn => true;
        
        protected virtual void StartAnimations()
        {
            if (FadeIn)
            {
                // The set shares its interpolator with its child animation, and FillAfter keeps
                // the container fully opaque once the 650 ms fade ends.
                var set = new AnimationSet(true)
                {
                    FillAfter = true,
                    Duration = 650,
                    Interpolator = new AccelerateDecelerateInterpolator()
                };
            
                set.AddAnimation(new AlphaAnimation(0, 1));
                MainViewContainer.StartAnimation(set);
            }
        }

        /// <summary>
        /// Null means the main container is only placed below the header and has no bottom anchor.
        /// </summary>
        protected virtual int? MainContentLayoutAboveId => null;
        
        private void SetupHeaderImageView()
        {
            // A generated id lets other views' Below rules refer to this image.
            HeaderImageView = new ImageView(this.Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = GetHeaderLayoutParameters()
            };
            OuterViewContainer.AddView(HeaderImageView);
        }
        
        protected void MeasureMainContentView()
        {
            var layoutParams = MainViewContainer.LayoutParameters as RelativeLayout.LayoutParams;
            // The cast assumes the container's parent is a RelativeLayout. Rules refer to ids
            // within that parent.
            layoutParams.AddRule(LayoutRules.Below, HeaderImageView.Id);
            
            if (MainContentLayoutAboveId != null)
            {
                layoutParams.AddRule(LayoutRules.Above, MainContentLayoutAboveId.Value);
            }
      
            // Assigning the parameters again makes the view lay out with the new rules.
            MainViewContainer.LayoutParameters = layoutParams;
        }
        
        /// <summary>
        /// By default the header is 120 x 80 dp, centred horizontally with a 45 dp top margin, and
        /// each dp value is truncated to whole pixels.
        /// </summary>
        protected virtual RelativeLayout.LayoutParams GetHeaderLayoutParameters()
        {
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(
                (int)Context.PixelsFromDP(120), // Width
                (int)Context.PixelsFromDP(80) // Height
            );
            
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.SetMargins(0, (int)Context.PixelsFromDP(45), 0, 0);
            return layoutParams;
        }
        
        protected virtual void ProductInformationSet(ProductOnboardingBundle productInfo)
        {
            // A null bundle leaves every view as it is, including the close button's visibility.
            if (productInfo == null) return;

            if (!string.IsNullOrWhiteSpace(productInfo.BackgroundImageView))
            {
                // Android resource names are lower case, so the bundle's name is lowered before it
                // is looked up as a drawable in this app's package.
                var resId = Context.Resources.GetIdentifier(productInfo.BackgroundImageView.ToLower(), "drawable", Context.PackageName);
                BackgroundImageView.SetImageDrawable(AndroidX.Core.Content.Resources.ResourcesCompat.GetDrawable(Resources, resId, null));
            }
            
            if (!string.IsNullOrWhiteSpace(productInfo.HeaderImageView))
            {
                HeaderImageView.SetImageDrawable(Context.DrawableForName(productInfo.HeaderImageView));
            }

            // The flag is read only when a bundle arrives, so a later change to ShowCloseButton
            // has no effect until the next bundle.
            CloseButton.Visibility = ViewModel.ShowCloseButton ? ViewStates.Visible : ViewStates.Gone;   
        }

        /// <summary>
        /// Serves only as a binding target: the getter always returns null, and each bound value
        /// goes straight to ProductInformationSet.
        /// </summary>
        public ProductOnboardingBundle BrandData { get => null; set => ProductInformationSet(value); }
        
        protected override bool SetupModelBindings()
        {
            // The base fills the shared BindingSet, and overrides call this method first and then
            // add their own bindings to the same set.
            base.SetupModelBindings();
            
            var bindSet = BindingSet;
            bindSet.Bind(this).For(b => b.BrandData).To(vm => vm.BrandOnboardingData);
            bindSet.Bind(CloseButton).For("Click").To(vm => vm.CloseCommand);
            // The "Visibility" converter maps the view model's value to a view visibility.
            bindSet.Bind(BackgroundImageView).For("Visibility").To(vm => vm.ShowBackgroundImage).WithConversion("Visibility", null);
            
            return true;
        }
        
        /// <summary>
        /// Both axes scale from startScale to endScale. The pivots are fractions of the view's own
        /// size, so 0.5, 0.5 scales about the centre. FillAfter keeps the end scale.
        /// </summary>
        protected void ScaleView(View view, float startScale, float endScale, float xPivot, float yPivot, int duration = 1000)
        {
            var animator = new ScaleAnimation(startScale, endScale,
               startScale, endScale,
               Dimension.RelativeToSelf, xPivot,
               Dimension.RelativeToSelf, yPivot)
            {
               FillAfter = true,
               Duration = duration  
            };
            
            view.StartAnimation(animator);
        }
        
        /// <summary>
        /// Offsets are multiples of the view's own width and height, so startY -1 begins one view
        /// height above the resting position and ends at endY.
        /// </summary>
        protected void TranslateView(View view, float startX, float endX, float startY, float endY, int duration = 1000)
        {
            var animator = new TranslateAnimation(
                Dimension.RelativeToSelf, startX,
                Dimension.RelativeToSelf, endX,
                Dimension.RelativeToSelf, startY,
                Dimension.RelativeToSelf, endY)
            {
                FillAfter = true,
                Duration = duration  
            };
            
            view.StartAnimation(animator);
        }
    }
    
    /// <summary>
    /// Introduction screen: a header label and content text sit in the main container, and a
    /// call-to-action button is pinned to the bottom of the outer container.
    /// </summary>
    public class BaseIntroductionFragment<T> : BaseProductOnboardingFragment<T>
        where T : BaseIntroductionViewModel
    {
        /// <summary>
        /// Binding target only: the getter returns default and each bound colour is applied to the
        /// button at once.
        /// </summary>
        public Color CallToActionButtonTextColor { get => default; set => CallToActionButtonTextColorSet(value); }
        
        protected TextView HeaderTextView;
        
        protected TextView ContextTextView;
        
        protected Button CallToActionButton;

        /// <summary>
        /// Header label size in scaled pixels. Subclasses override it to enlarge the title.
        /// </summary>
        protected virtual float HeaderFontSize => 20;
        
        /// <summary>
        /// Stops the main content at the top of the button. This is valid only once
        /// SetupCallToActionButton has run, which is why the base reads it in OnViewCreated.
        /// </summary>
        protected override int? MainContentLayoutAboveId => CallToActionButton.Id;
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            // The order matters: the content label is placed below HeaderTextView's id, so the
            // header label must be created first.
            SetupHeaderLabel();
            SetupContentLabel();
            SetupCallToActionButton();
            return view;
        }

        protected override void ProductInformationSet(ProductOnboardingBundle productInfo)
        {
            base.ProductInformationSet(productInfo);
            // The base returns early only from its own body, so null has to be checked again
            // before the accent colour is read.
            if (productInfo == null) return;
            CallToActionButton.SetBackgroundColor(productInfo.BrandAccentColorHex.ToColor().ToNative());
        }

        private void CallToActionButtonTextColorSet(Color color)
        {
            CallToActionButton.SetTextColor(color.ToNative());
        }
        
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();
            
            var bindSet = BindingSet;
            bindSet.Bind(this).For(b => b.CallToActionButtonTextColor).To(vm => vm.CallToActionButtonTextColor);
            bindSet.Bind(HeaderTextView).To(vm => vm.HeaderText);
            bindSet.Bind(ContextTextView).To(vm => vm.ContentText);
            bindSet.Bind(CallToActionButton).For(v => v.Text).To(vm => vm.CallToActionButtonText);
            bindSet.Bind(CallToActionButton).To(vm => vm.CallToActionCommand);
       
            return true;
        }

        protected override RelativeLayout.LayoutParams GetHeaderLayoutParameters()
        {
            // A full-width, 80 dp tall header with 20 dp side margins and a 100 dp top margin.
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(
                RelativeLayout.LayoutParams.MatchParent, // Width
                (int)Context.PixelsFromDP(80) // Height
            );
            
            layoutParams.SetMargins((int)Context.PixelsFromDP(20),(int)Context.PixelsFromDP(100), (int)Context.PixelsFromDP(20), 0);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            return layoutParams;
        }

        private void SetupHeaderLabel()
        {
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(
                RelativeLayout.LayoutParams.WrapContent, // Width
                RelativeLayout.LayoutParams.WrapContent // Height
            );
            
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.AddRule(LayoutRules.Below, HeaderImageView.Id);
            // The 150 dp top margin leaves the space between the header image and the title.
            layoutParams.SetMargins((int)Context.PixelsFromDP(15),(int)Context.PixelsFromDP(150), (int)Context.PixelsFromDP(15), 0);
            HeaderTextView = new TextView(this.Context)
            {
                Id = View.GenerateViewId(),
                TextAlignment = TextAlignment.Center,
                Gravity = GravityFlags.Center,
                TextSize = HeaderFontSize,
                LayoutParameters = layoutParams
            };
            HeaderTextView.SetTextColor(Android.Graphics.Color.White);
            HeaderTextView.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
            MainViewContainer.AddView(HeaderTextView);
        }

        private void SetupContentLabel()
        {
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(
                RelativeLayout.LayoutParams.MatchParent, // Width
                RelativeLayout.LayoutParams.WrapContent // Height
            );
            
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.AddRule(LayoutRules.Below, HeaderTextView.Id);
            
            layoutParams.SetMargins((int)Context.PixelsFromDP(20), (int)Context.PixelsFromDP(10), (int)Context.PixelsFromDP(20), 0);
            ContextTextView = new TextView(this.Context)
            {
                TextAlignment = TextAlignment.Center,
                Gravity = GravityFlags.Center,
                TextSize = 15,
                LayoutParameters = layoutParams
            };
            ContextTextView.SetTextColor(Android.Graphics.Color.White);
            MainViewContainer.AddView(ContextTextView);
        }

        private void SetupCallToActionButton()
        {
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(
                RelativeLayout.LayoutParams.MatchParent, // Width
                (int)Context.PixelsFromDP(50) // Height
            );
            
            // Pinned to the bottom edge with a 25 dp bottom margin and 20 dp side margins. The
            // main container is anchored above it.
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            
            layoutParams.SetMargins((int)Context.PixelsFromDP(20), 0, (int)Context.PixelsFromDP(20), (int)Context.PixelsFromDP(25));
            CallToActionButton = new Button(this.Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 20
            };
            // Shows the bound text in its given case instead of the platform's default all caps.
            CallToActionButton.SetAllCaps(false);
            CallToActionButton.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
            // Added to the outer container, not the main one, so it keeps its place at the bottom
            // while the main content fills the space above it.
            OuterViewContainer.AddView(CallToActionButton);
        }
    }
}
