/*
 * Inflates the challenge details layout, caches its child views, and ties them to a
 * ChallengeDetailsViewModel through MvvmCross bindings. OnCreateView finds every view and then
 * runs SetupUI, SetupRecyclerViews and SetupBindings in that order. It then attaches a pager
 * adapter to the view pager and links the tab bar to it. The SetupModelBindings override binds the
 * friend-progress adapter's items, so it relies on SetupRecyclerViews having already created that
 * adapter. Three view-side properties serve as binding targets that change several views at once
 * or add behavior on top of a plain binding.
 */
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.Adapter.Challenges;
using LorveNex.Droid.UI.Challenges;
using PelraRio.Common;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.Challenges
{
    /// <summary>
    /// Shown inside MainViewModel's content_frame; the true argument adds the transaction to the
    /// back stack, so Back returns to the previous fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel),
            Resource.Id.content_frame,
            true)]
    public class ChallengeDetailsFragment<T> : FragmentBase<T> where T : ChallengeDetailsViewModel
    {
        /// <summary>
        /// Each view field is assigned once in OnCreateView; the properties and setup methods below
        /// dereference them without null checks, so none may run before the layout is inflated.
        /// </summary>
        private ChallengeCardView _cardView;
        private ChallengeProgressView _progressView;
        private TextView _overviewTextView;
        private TextView _overviewTitleTextView;
        private TextView _spoilsTextView;
        private TextView _spoilsTitleTextView;
        private TextView _backButton;
        private TextView _challengeDetailsTitleText;
        private Button _acceptButton;
        private Button _shareButton;
        private TextView _shareTextView;

        /// <summary>
        /// The tab bar and pager are linked only at the end of OnCreateView, after all bindings are
        /// declared.
        /// </summary>
        private TabLayout _viewPagerTabBar;
        private ViewPager _viewPager;

        /// <summary>
        /// Created in SetupRecyclerViews; SetupModelBindings binds its ItemsSource, so the adapter
        /// must exist by then.
        /// </summary>
        private ChallengeFriendsProgressAdapter _inProgressDataAdapter;
        private MvxRecyclerView _inProgressRecyclerView;
        private TextView _challengeFriendsDetailsOverviewTitle;
        private TextView _challengeFriendsDetailsOverviewText;
        private Button _challengeDetailsChallengeFriendButton;
        private TextView _challengeFriendsDetailsInProgressLabel;

        /// <summary>
        /// Bound to IsParticipating; the getter reads the view's real visibility, so it reports
        /// what is on screen.
        /// </summary>
        public bool ShowChallengeProgressView
        {
            get => _progressView.Visibility == ViewStates.Visible;
            set
            {
                // Gone instead of Invisible, so the layout collapses the space when the user is
                // not participating.
                _progressView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Bound to the view model's ShowSpoils; the getter checks only the body text view.
        /// </summary>
        public bool ShowSpoils
        {
            get => _spoilsTextView.Visibility == ViewStates.Visible;
            set
            {
                // The title and body always change together, so a spoils heading never shows
                // without its text or the reverse.
                _spoilsTextView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                _spoilsTitleTextView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// The view model must already be set, because SetupUI and SetupBindings read ViewModel
        /// directly to get ShowButtons and the palette colors.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the view returned is the one inflated below.
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the fragment host adds the returned view to the
            // container itself.
            var ignored = inflater.Inflate(Resource.Layout.FragmentChallengeDetails, container, false);

            _backButton = ignored.FindViewById<TextView>(Resource.Id.fragmentChallengeDetailsBackButton);
            // The typeface comes from the base class, so the back button's text renders in
            // FontAwesome.
            _backButton.Typeface = FontAwesome;
            _challengeDetailsTitleText = ignored.FindViewById<TextView>(Resource.Id.challengeDetailsTitle);

            _cardView = ignored.FindViewById<ChallengeCardView>(Resource.Id.fragmentChallengeDetailsCardView);

            _acceptButton = ignored.FindViewById<Button>(Resource.Id.fragmentChallengeDetailsAcceptButton);

            _shareButton = ignored.FindViewById<Button>(Resource.Id.fragmentChallengeDetailsShareButton);
            _shareTextView = ignored.FindViewById<TextView>(Resource.Id.fragmentChallengeDetailsShareTextView);

            _overviewTextView = ignored.FindViewById<TextView>(Resource.Id.fragmentChallengeDetailsDescriptionText);
            _overviewTitleTextView = ignored.FindViewById<TextView>(Resource.Id.fragmentChallengeDetailsDescriptionTitle);

            _spoilsTextView = ignored.FindViewById<TextView>(Resource.Id.challengeDetailsSpoilsText);
            _spoilsTitleTextView = ignored.FindViewById<TextView>(Resource.Id.challengeDetailsSpoilsTitle);

            _progressView = ignored.FindViewById<ChallengeProgressView>(Resource.Id.challengeDetailsProgressView);

            _viewPagerTabBar = ignored.FindViewById<TabLayout>(Resource.Id.challengeFriendsDetailsViewPagerTabBar);
            _viewPager = ignored.FindViewById<ViewPager>(Resource.Id.challengeFriendsDetailsViewPager);

            _challengeFriendsDetailsOverviewTitle = ignored.FindViewById<TextView>(Resource.Id.challengeFriendsDetailsOverviewTitle);
            _challengeFriendsDetailsOverviewText = ignored.FindViewById<TextView>(Resource.Id.challengeFriendsDetailsOverviewText);
            _inProgressRecyclerView = ignored.FindViewById<MvxRecyclerView>(Resource.Id.challengeFriendsDetailsRecyclerView);

            _challengeFriendsDetailsInProgressLabel = ignored.FindViewById<TextView>(Resource.Id.challengeFriendsDetailsInProgressLabel);

            _challengeDetailsChallengeFriendButton = ignored.FindViewById<Button>(Resource.Id.challengeDetailsChallengeFriendButton);

            // The order matters. Static text and visibility are set first, then the adapter is
            // created, then bindings are declared and applied over the initial state.
            SetupUI();
            SetupRecyclerViews();
            SetupBindings();

            // Keeps up to two pages on each side of the current page alive instead of recreating
            // them during swipes.
            _viewPager.OffscreenPageLimit = 2;
            _viewPager.Adapter = new ChallengesPagerAdapter();
            // Builds the tabs from the adapter's pages and keeps tab selection and pager position
            // in sync.
            _viewPagerTabBar.SetupWithViewPager(_viewPager);

            return ignored;
        }

        private void SetupBindings()
        {
            // Typed against the base ChallengeDetailsViewModel, so these bindings work for any T.
            var bindingSet = this.CreateBindingSet<ChallengeDetailsFragment<T>, ChallengeDetailsViewModel>();
            bindingSet.Bind(_backButton).For("Click").To(vm => vm.CloseCommand);

            bindingSet.Bind(_cardView).For(v => v.ImagePath).To(vm => vm.ImagePath);
            bindingSet.Bind(_cardView).For(v => v.Title).To(vm => vm.Name);
            bindingSet.Bind(_cardView).For(v => v.Dates).To(vm => vm.ChallengeDatesText);
            // The "NativeColor" converter turns the view model's color value into an Android color
            // the view can use.
            bindingSet.Bind(_cardView).For(v => v.StatusColor).To(vm => vm.StatusColor).WithConversion("NativeColor", null);
            bindingSet.Bind(_cardView).For(v => v.StatusText).To(vm => vm.StatusText);
            bindingSet.Bind(_cardView).For(v => v.ShowAccepted).To(vm => vm.IsParticipating);

            bindingSet.Bind(_progressView).For(v => v.CompletionPercent).To(vm => vm.ChallengeProgressViewModel.CompletionPercent);
            bindingSet.Bind(_progressView).For(v => v.ProgressBarColor).To(vm => vm.ChallengeProgressViewModel.ProgressBarColor).WithConversion("NativeColor", null);
            bindingSet.Bind(_progressView).For(v => v.CountLabelText).To(vm => vm.ChallengeProgressViewModel.CountLabelText);
            bindingSet.Bind(_progressView).For(v => v.ViewCatchesCommand).To(vm => vm.ChallengeProgressViewModel.ViewCatchesCommand);
            bindingSet.Bind(_progressView).For(v => v.ShowViewCatchesButton).To(vm => vm.ChallengeProgressViewModel.ShowViewCatchesButton);

            bindingSet.Bind(_overviewTextView).For(v => v.Text).To(vm => vm.Description);

            bindingSet.Bind(_spoilsTextView).For(v => v.Text).To(vm => vm.Spoils);

            bindingSet.Bind(_acceptButton).For(a => a.Text).To(vm => vm.AcceptButtonText);
            bindingSet.Bind(_shareButton).For(v => v.Text).To(vm => vm.ShareButtonText);

            bindingSet.Bind(_acceptButton).For(v => v.Enabled).To(vm => vm.AcceptButtonIsEnabled);
            bindingSet.Bind(_acceptButton).For("Click").To(vm => vm.AcceptChallengeCommand);
            bindingSet.Bind(_shareButton).For("Click").To(vm => vm.ShareChallengeCommand);
            // Visibility follows ShowChallengeFriendButton. Because this binding is applied after
            // SetupUI, it can change visibility that SetupUI set.
            bindingSet.Bind(_shareButton).For("Visibility").To(vm => vm.ShowChallengeFriendButton).WithConversion("Visibility", null);
            bindingSet.Bind(_shareTextView).For("Click").To(vm => vm.ShareChallengeCommand);

            bindingSet.Bind(this).For(v => v.AcceptButtonEnabled).To(vm => vm.AcceptButtonIsEnabled);
            bindingSet.Bind(this).For(v => v.ShowChallengeProgressView).To(vm => vm.IsParticipating);
            bindingSet.Bind(this).For(v => v.ShowSpoils).To(vm => vm.ShowSpoils);

            bindingSet.Bind(_challengeFriendsDetailsOverviewTitle).For(v => v.Text).To(vm => vm.ExplanationTitle);
            bindingSet.Bind(_challengeFriendsDetailsOverviewText).For(v => v.Text).To(vm => vm.ExplanationDetails);
            // With no For, the button's default binding target is used, which for an MvvmCross
            // Button is Click.
            bindingSet.Bind(_challengeDetailsChallengeFriendButton).To(vm => vm.ShareChallengeCommand);
            bindingSet.Bind(_challengeDetailsChallengeFriendButton).For(v => v.Text).To(vm => vm.ShareButtonText);
            bindingSet.Bind(_challengeDetailsChallengeFriendButton).For("Visibility").To(vm => vm.ShowChallengeFriendButton).WithConversion("Visibility", null);

            // The label and the list share one flag, so both hide when no friend has progress.
            bindingSet.Bind(_challengeFriendsDetailsInProgressLabel).For(v => v.Visibility).To(vm => vm.HasSomeFriendProgress).WithConversion("Visibility", null);
            bindingSet.Bind(_inProgressRecyclerView).For(v => v.Visibility).To(vm => vm.HasSomeFriendProgress).WithConversion("Visibility", null);

            // Every text color below tracks the palette's primary text color and updates if the
            // palette changes.
            bindingSet.Bind(_backButton).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_challengeDetailsTitleText).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_overviewTitleTextView).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_overviewTextView).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_spoilsTextView).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_spoilsTitleTextView).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_challengeDetailsChallengeFriendButton).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_shareTextView).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);

            bindingSet.Bind(_challengeFriendsDetailsInProgressLabel).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_challengeFriendsDetailsOverviewTitle).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            bindingSet.Bind(_challengeFriendsDetailsOverviewText).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);

            bindingSet.Bind(_viewPagerTabBar).For("SelectedTabIndicatorColor").To(vm => vm.ColorPalette.PrimaryColor).WithConversion("NativeColor", null);

            // Mutate gives this drawable its own state, so SetColor does not recolor other views
            // that use the same rounded_rectangle resource.
            var challengeFriendButtonLayoutRoundedRectangle = (Context.GetDrawable(Resource.Drawable.rounded_rectangle).Mutate() as GradientDrawable);
            // Sets the initial fill from the current palette value before the binding on the next
            // line is applied.
            challengeFriendButtonLayoutRoundedRectangle.SetColor(ViewModel.ColorPalette.PrimaryButtonPalette.BackgroundColor.ToNative());
            bindingSet.Bind(_challengeDetailsChallengeFriendButton).For("Color").To(vm => vm.ColorPalette.PrimaryButtonPalette.BackgroundColor).WithConversion("NativeColor", null);
            _challengeDetailsChallengeFriendButton.Background = challengeFriendButtonLayoutRoundedRectangle;
            bindingSet.Bind(_acceptButton).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.InvertedColor).WithConversion("NativeColor", null);
            // The accept and share backgrounds are colored once from the palette at this point and
            // have no binding. A later palette change leaves their fill as it was.
            var acceptButtonLayoutRoundedRectangle = (Context.GetDrawable(Resource.Drawable.rounded_rectangle).Mutate() as GradientDrawable);
            acceptButtonLayoutRoundedRectangle.SetColor(ViewModel.ColorPalette.PrimaryButtonPalette.BackgroundColor.ToNative());
            _acceptButton.Background = acceptButtonLayoutRoundedRectangle;

            bindingSet.Bind(_shareButton).For("TextColor").To(vm => vm.ColorPalette.PrimaryTextPalette.Color).WithConversion("NativeColor", null);
            var shareButtonLayoutRoundedRectangle = (Context.GetDrawable(Resource.Drawable.rounded_rectangle).Mutate() as GradientDrawable);
            shareButtonLayoutRoundedRectangle.SetColor(ViewModel.ColorPalette.SecondaryButtonPalette.BackgroundColor.ToNative());
            _shareButton.Background = shareButtonLayoutRoundedRectangle;

            // None of the bindings declared above take effect until Apply runs, so every Bind call
            // must come before it.
            bindingSet.Apply();
        }

        private void SetupRecyclerViews()
        {
            // The adapter shares the fragment's binding context, so item views bind within the
            // same context as the fragment.
            _inProgressDataAdapter = new ChallengeFriendsProgressAdapter((IMvxAndroidBindingContext)BindingContext);
            _inProgressRecyclerView.Adapter = _inProgressDataAdapter;
        }

        private void SetupUI()
        {
            // The titles are fixed literal strings set once here; no binding replaces them.
            _overviewTitleTextView.Text = "Overview";
            _overviewTitleTextView.SetTypeface(_overviewTitleTextView.Typeface, TypefaceStyle.Bold);
            _spoilsTitleTextView.Text = "The Spoils";
            _spoilsTitleTextView.SetTypeface(_spoilsTitleTextView.Typeface, TypefaceStyle.Bold);
            _shareTextView.Typeface = FontAwesome;
            _progressView.ShowHeader = true;

            // ShowButtons is read only once, here. Hiding is not bound, so a later change to
            // ShowButtons does not re-show the buttons through this method.
            if (!ViewModel.ShowButtons)
            {
                _acceptButton.Visibility = ViewStates.Gone;
                _shareButton.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The base setup runs first so BindingSet is ready. The adapter binding is then added to
        /// it, and the method returns true.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();
            // Depends on SetupRecyclerViews having assigned _inProgressDataAdapter.
            BindingSet.Bind(_inProgressDataAdapter).For(v => v.ItemsSource).To(vm => vm.FriendProgress);
            return true;
        }

        /// <summary>
        /// Setting false disables the button and replaces its text. Setting true only records the
        /// flag and restores neither, so re-enabling comes from the direct Enabled binding. The
        /// text stays until AcceptButtonText next updates it.
        /// </summary>
        public bool AcceptButtonEnabled
        {
            get => _acceptButtonEnabled;
            set
            {
                _acceptButtonEnabled = value;
                if (!value)
                {
                    // This text can be overwritten whenever the AcceptButtonText binding pushes a
                    // new value, so the value that arrives last is the one shown.
                    _acceptButton.Text = "Challenge Accepted";
                    _acceptButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Defaults to false until the binding sets it.
        /// </summary>
        private bool _acceptButtonEnabled;

        /// <summary>
        /// Android recreates fragments through a public parameterless constructor, so this one must
        /// stay.
        /// </summary>
        public ChallengeDetailsFragment()
        {
        }
    }
}
