/*
 * Builds an onboarding screen for a command step. It shows a 200dp image, a large bold command
 * label below it, a smaller details label below that, and a full-width call-to-action button
 * pinned to the bottom of the outer container. OnCreateView lets the base create its view, then
 * creates the four views in a fixed order because each label's layout rule refers to the Id of the
 * view above it. The view model's texts, colors, visibility and command are then bound onto those
 * views. Two write-only properties let bindings push an image name and a button text color into
 * native calls. Subclasses can change the image scale type and fill in the three animation hooks.
 */
using System.Drawing;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using LorveNex.Droid.Extensions;

using PelraRio;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

using MvvmCross.Binding.BindingContext;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    #region Class :  LorveNex.Droid.UI.ProductOnboarding.Base.BaseCommandFragment

    public class BaseCommandFragment<T> : BaseProductOnboardingFragment<T> where T : BaseCommandViewModel
    {
        protected ImageView ImageView;
        protected TextView CommandTextView;
        protected TextView DetailsTextView;
        protected Button CallToActionButton;

        #region Used View Setup

        /// <summary>
        /// This is read only in SetupImageView, so an override takes effect when the image view is
        /// created. FitCenter scales the whole image into the 200dp box and keeps its aspect ratio.
        /// </summary>
        protected virtual ImageView.ScaleType ImageScaleType => ImageView.ScaleType.FitCenter;

        #endregion
        #region Overridden Methods

        /// <summary>
        /// The setup methods add views to MainViewContainer and OuterViewContainer, so they run
        /// after the base call. The label order matters because each label uses a Below rule on the
        /// Id of the view created just before it.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            SetupImageView();
            SetupCommandLabel();
            SetupDetailsLabel();
            SetupCallToActionButton();

            return view;
        }

        #endregion
        #region Animation

        /// <summary>
        /// The base animations run first, then the image, command text and details text hooks. All
        /// three hooks are empty here, so only the base animations run unless a subclass overrides
        /// them.
        /// </summary>
        protected override void StartAnimations()
        {
            base.StartAnimations();

            AnimateCommandImage();
            AnimateCommandText();
            AnimateDetailsText();
        }

        protected virtual void AnimateCommandImage()
        {
            
        }

        protected virtual void AnimateCommandText()
        {
            
        }

        protected virtual void AnimateDetailsText()
        {
            
        }

        #endregion

        #region Bindings

        /// <summary>
        /// This binds to the view fields set in OnCreateView, so those fields must already hold
        /// views. It returns true whatever the base call returned.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // The first two targets are properties on the fragment itself. Their setters pass the
            // bound value on to the native image view and button.
            BindingSet.Bind(this).For(v => v.ProductImageName).To(vm => vm.ProductImageName);
            BindingSet.Bind(this).For(v => v.CallToActionButtonTextColor).To(vm => vm.CallToActionButtonTextColor);
            BindingSet.Bind(CommandTextView).To(vm => vm.CommandText);
            BindingSet.Bind(DetailsTextView).To(vm => vm.DetailsText);
            BindingSet.Bind(CallToActionButton).To(vm => vm.CallToActionCommand);
            BindingSet.Bind(CallToActionButton).For(v => v.Text).To(vm => vm.CallToActionButtonText);
            // ShowCallToActionButton goes through the "Visibility" converter. Both text views
            // share ContentTextColor through the "NativeColor" converter.
            BindingSet.Bind(CallToActionButton).For("Visibility").To(vm => vm.ShowCallToActionButton).WithConversion("Visibility");
            BindingSet.Bind(CommandTextView).For("TextColor").To(vm => vm.ContentTextColor).WithConversion("NativeColor");
            BindingSet.Bind(DetailsTextView).For("TextColor").To(vm => vm.ContentTextColor).WithConversion("NativeColor");

            return true;
        }

        #endregion
        #region Events

        protected override void ProductInformationSet(ProductOnboardingBundle productInfo)
        {
            base.ProductInformationSet(productInfo);
            // The button background comes from the bundle's brand accent hex string, converted to
            // a System.Drawing color and then to a native color. This needs CallToActionButton to
            // exist already.
            CallToActionButton.SetBackgroundColor(productInfo.BrandAccentColorHex.ToColor().ToNative());
        }
        #endregion

        #region Custom Properties

        public string ProductImageName 
        { 
            // The getter always returns null and no value is stored; only the setter does
            // anything.
            get => null; 
            set => ProductImageNameSet(value); 
        }

        public System.Drawing.Color CallToActionButtonTextColor
        {
            // As with ProductImageName, nothing is stored and the getter returns the default
            // color.
            get => default(System.Drawing.Color); 
            set => CallToActionButtonTextColorSet(value); 
        }

        #endregion
        #region Fields

        private void ProductImageNameSet(string imageName)
        {
             // A null, empty or whitespace name leaves the current image in place instead of
             // clearing it.
             if (!string.IsNullOrWhiteSpace(imageName))
             {
                ImageView.SetImageDrawable(Context.DrawableForName(imageName));
             }
        }

        private void CallToActionButtonTextColorSet(System.Drawing.Color color)
        {
            CallToActionButton.SetTextColor(color.ToNative());
        }

        #endregion
        #region Component Setup

        private void SetupImageView()
        {
            // The int cast truncates the result of PixelsFromDP, so a fractional value such as
            // 437.5 becomes 437.
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int) Context.PixelsFromDP(200));
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.SetMargins(0, (int) Context.PixelsFromDP(50), 0, 0);

            // A generated Id is needed because the command label's Below rule points at it.
            ImageView = new ImageView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams
            };

            ImageView.SetScaleType(ImageScaleType);
            MainViewContainer.AddView(ImageView);
        }

        private void SetupCommandLabel()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.Below, ImageView.Id);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.SetMargins(0, (int) Context.PixelsFromDP(55), 0, 0);

            // This label also gets an Id because the details label is placed below it.
            CommandTextView = new TextView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 45,
                TextAlignment = TextAlignment.Center,
                Gravity = GravityFlags.Center
            };

            CommandTextView.SetTypeface(null, TypefaceStyle.Bold);
            MainViewContainer.AddView(CommandTextView);
        }

        private void SetupDetailsLabel()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.Below, CommandTextView.Id);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.SetMargins(0, (int) Context.PixelsFromDP(7), 0, 0);

            // No Id is generated here because no view in this class positions itself relative to
            // this label.
            DetailsTextView = new TextView(Context)
            {
                LayoutParameters = layoutParams,
                TextAlignment = TextAlignment.Center,
                Gravity = GravityFlags.Center,
                TextSize = 16,
            };

            MainViewContainer.AddView(DetailsTextView);
        }

        private void SetupCallToActionButton()
        {
            // The button fills the width minus 20dp on each side, is 50dp tall, and sits 25dp
            // above the bottom of its parent.
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int) Context.PixelsFromDP(50));
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            layoutParams.SetMargins((int) Context.PixelsFromDP(20), 0, (int) Context.PixelsFromDP(20), (int) Context.PixelsFromDP(25));

            CallToActionButton = new Button(Context)
            {
                LayoutParameters = layoutParams,
                TextSize = 20,
            };

            // This keeps the bound button text in its own casing rather than the platform's
            // uppercase button style.
            CallToActionButton.SetAllCaps(false);
            CallToActionButton.SetTypeface(null, TypefaceStyle.Bold);

            // The button goes into OuterViewContainer rather than MainViewContainer, so its bottom
            // alignment and margins are measured against the outer container.
            OuterViewContainer.AddView(CallToActionButton);
        }

        #endregion
    }

    #endregion
}
