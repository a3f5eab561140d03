/*
 * Shows the introduction screen that comes before the photo scan. A two-page pager with a page
 * indicator presents the content, a Next button jumps to the second page, and the texts, close
 * action and get-started action are bound from the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using PelraRio.Common.ViewModels.AnglrVision;
using LorveNex.Droid.UI.Adapter.AnglrVision;
using LorveNex.Droid.Views;
using LorveNex.Droid.Views.Subviews;

namespace LorveNex.Droid.UI.AnglrVision
{
    [MvvmCross.Platforms.Android.Presenters.Attributes.MvxActivityPresentation]
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.UiMode, Theme = "@style/LorveNexTheme", MainLauncher = false, NoHistory = true)]
    public class AnglrVisionIntroActivity : ActivityBase<AnglrVisionIntroViewModel>
    {
        private TextView _cancelTextView;
        private TextView _titleTextView;
        private TextView _headerTextView;
        private TextView _explanationTextView;
        private TextView _lockTextView;
        private TextView _initialContentTextView;
        private Button _getStartedButton;
        private Button _nextButton;
        private ViewPager _viewPager;
        private CirclePagerIndicator _pageIndicator;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.anglr_vision_intro_view);

            _cancelTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_intro_cancel_textview);
            _titleTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_intro_title_textview);
            _headerTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_intro_header_textview);
            _viewPager = FindViewById<ViewPager>(Resource.Id.zaldevan_vision_intro_view_pager);
            _initialContentTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_intro_initial_content_textview);
            _explanationTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_intro_explanation_textview);
            _lockTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_intro_lock_textview);
            _pageIndicator = FindViewById<CirclePagerIndicator>(Resource.Id.zaldevan_vision_intro_page_indicator);
            _nextButton = FindViewById<Button>(Resource.Id.zaldevan_vision_intro_next_button);
            _getStartedButton = FindViewById<Button>(Resource.Id.zaldevan_vision_intro_get_started_button);

            // The lock text view's glyph is drawn with the Font Awesome solid font loaded from the
            // app's assets.
            _lockTextView.Typeface = Typeface.CreateFromAsset(Assets, "FontAwesome5-Solid.otf");

            _viewPager.Adapter = new AnglrVisionIntroPagerAdapter();
            // The indicator is disabled and then attached to the pager, so it follows the pager's
            // current page.
            _pageIndicator.Enabled = false;
            _pageIndicator.SetViewPager(_viewPager);
            // Next always smooth-scrolls to page index 1, so pressing it again on the second page
            // leaves the pager where it is.
            _nextButton.Click += (sender, e) =>
            {
                _viewPager.SetCurrentItem(1, true);
            };
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // The close command is bound by the Click event's name because a TextView is the
            // target.
            BindingSet.Bind(_cancelTextView).For("Click").To(vm => vm.CloseCommand);
            BindingSet.Bind(_titleTextView).To(vm => vm.Title);
            BindingSet.Bind(_headerTextView).To(vm => vm.HeaderText);
            BindingSet.Bind(_initialContentTextView).To(vm => vm.InitialSlideContent);
            BindingSet.Bind(_explanationTextView).To(vm => vm.DetailsSlideContent);
            // With no For(...), the button binds to its default target, which MvvmCross treats as
            // the click command.
            BindingSet.Bind(_getStartedButton).To(vm => vm.GetStartedCommand);

            return true;
        }
    }
}
