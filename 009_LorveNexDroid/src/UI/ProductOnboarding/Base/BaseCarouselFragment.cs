/*
 * Builds a paged carousel screen on top of the product onboarding fragment, bound to a
 * BaseCarouselViewModel. It has a pager filling the main container, plus a row of page dots and a
 * full-width button in the outer container. OnCreateView must create the indicator before the
 * pager, because the pager takes the indicator in its constructor. It must also create the button
 * before laying out the indicator, because the indicator is placed above the button's generated
 * id. The view model supplies the pager's items and selection command, the button's command, title
 * and text colour, and the dot colours, and it jumps pages through an interaction that scrolls the
 * pager.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.Views;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    public class BaseCarouselFragment<T> : BaseProductOnboardingFragment<T>
        where T: BaseCarouselViewModel
    {
        private SimpleViewPager _viewPager;
        private Button _nextButton;
        private CirclePagerIndicator _pageIndicator;
        /// <summary>
        /// Wraps the view model's page interaction; it is replaced on every set of
        /// GoToPageInteraction and detached in OnDestroyView.
        /// </summary>
        private MvxInteractionHelper<int> _goToPageInteraction;
        /// <summary>
        /// Backing value for NextButtonTextColor, kept so the getter returns the last bound colour.
        /// </summary>
        private System.Drawing.Color _nextButtonTextColor;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var baseView = base.OnCreateView(inflater, container, savedInstanceState);

            SetupPageIndicator();
            SetupViewPager();
            SetupNextButton();
            SetupPageIndicatorLayout();

            return baseView;
        }

        public override void OnDestroyView()
        {
            // Detaches the interaction before the base teardown; the null checks cover a view
            // destroyed before the binding ever set GoToPageInteraction.
            if (_goToPageInteraction?.Interaction != null)
                _goToPageInteraction.Interaction = null;

            base.OnDestroyView();

            _pageIndicator = null;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // Items
            BindingSet.Bind(_viewPager).For(v => v.Items).To(vm => vm.CarouselItems);
            BindingSet.Bind(_viewPager).For(v => v.SelectionChangedCommand).To(vm => vm.CurrentCarouselItemChanged);

            // Next button
            BindingSet.Bind(_nextButton).To(vm => vm.ContinueCommand);
            // Bound to this fragment rather than the button so the colour goes through
            // NextButtonTextColor's setter, which converts it to a native colour for SetTextColor.
            BindingSet.Bind(this).For(v => v.NextButtonTextColor).To(vm => vm.NextCommandTextColor);
            BindingSet.Bind(_nextButton).For("Text").To(vm => vm.NextButtonTitle);

            // Go to page
            BindingSet.Bind(this).For(v => v.GoToPageInteraction).To(vm => vm.ShowItemInteraction);

            // Page indicator
            BindingSet.Bind(_pageIndicator).For(v => v.FillColor).To(vm => vm.ContentTextColor).WithConversion("NativeColor");
            // Fill and stroke both follow ContentTextColor, so each dot is drawn in a single
            // colour.
            BindingSet.Bind(_pageIndicator).For(v => v.StrokeColor).To(vm => vm.ContentTextColor).WithConversion("NativeColor");

            // Returns true whatever the base call returned.
            return true;
        }

        protected override void ProductInformationSet(ProductOnboardingBundle productInfo)
        {
            base.ProductInformationSet(productInfo);

            // Dereferences _nextButton, so this must run after OnCreateView has created it; the
            // brand accent hex string becomes the button background.
            _nextButton.SetBackgroundColor(productInfo.BrandAccentColorHex.ToColor().ToNative());
        }

        private void SetupViewPager()
        {
            // In both dimensions -1 is MATCH_PARENT, so the pager fills MainViewContainer.
            var layoutParams = new RelativeLayout.LayoutParams(-1, -1);

            _viewPager = new SimpleViewPager(this.Context, ChildFragmentManager, _pageIndicator) { LayoutParameters = layoutParams };
            MainViewContainer.AddView(_viewPager);
        }

        private void SetupPageIndicator()
        {
            _pageIndicator = new CirclePagerIndicator(this.Context)
            {
                StrokeWidth = this.Context.PixelsFromDP(2),
                Radius = this.Context.PixelsFromDP(4),
                FillColor = Color.Black,
                StrokeColor = Color.Black,
            };

            var padding = (int)this.Context.PixelsFromDP(10);
            _pageIndicator.SetPadding(padding, padding, padding, padding);
            _pageIndicator.Enabled = false;

            OuterViewContainer.AddView(_pageIndicator);
        }

        private void SetupPageIndicatorLayout()
        {
            // Full width and 30 dp tall, sitting directly above the next button with a 10 dp
            // bottom margin.
            var layoutParams = new RelativeLayout.LayoutParams(-1, (int)this.Context.PixelsFromDP(30));
            layoutParams.AddRule(LayoutRules.Above, _nextButton.Id);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.SetMargins(0, 0, 0, (int)this.Context.PixelsFromDP(10));

            _pageIndicator.LayoutParameters = layoutParams;
        }

        private void SetupNextButton()
        {
            var layoutParams = new RelativeLayout.LayoutParams(-1, (int)this.Context.PixelsFromDP(50));
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            layoutParams.SetMargins((int)this.Context.PixelsFromDP(20), 0, (int)this.Context.PixelsFromDP(20), (int)this.Context.PixelsFromDP(25));

            // A generated id is needed because SetupPageIndicatorLayout positions the indicator
            // relative to this button's id.
            _nextButton = new Button(this.Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 20,
            };

            _nextButton.SetAllCaps(false);
            _nextButton.SetTypeface(null, TypefaceStyle.Bold);

            OuterViewContainer.AddView(_nextButton);
        }

        /// <summary>
        /// Called through the interaction helper when the view model asks for a page; the index is
        /// passed straight to the pager without a range check.
        /// </summary>
        private void GoToItemRequested(int itemIndex)
        {
            _viewPager.SetCurrentItem(itemIndex, true);
        }

        private void NextButtonTextColorWasSet(System.Drawing.Color color)
        {
            _nextButton.SetTextColor(color.ToNative());
        }

        #region Properties
        public System.Drawing.Color NextButtonTextColor
        {
            get => _nextButtonTextColor;
            set
            {
                _nextButtonTextColor = value;
                NextButtonTextColorWasSet(value);
            }
        }

        public IMvxInteraction<int> GoToPageInteraction
        {
            get => _goToPageInteraction?.Interaction;
            // Each set wraps the new interaction in a fresh helper routed to GoToItemRequested;
            // the getter returns null until one has been set.
            set => _goToPageInteraction = new MvxInteractionHelper<int>(value, GoToItemRequested);
        }
        #endregion
    }
}
