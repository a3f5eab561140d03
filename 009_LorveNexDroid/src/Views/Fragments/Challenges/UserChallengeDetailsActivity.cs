/*
 * Shows the details of one challenge as a full-screen, portrait-only activity, with every view
 * except the container built in code. OnCreate inflates a layout that supplies only a
 * RelativeLayout container. It then creates name, icon, status, message and earned-date views in a
 * vertical chain, and a close button with a share button stacked above it at the bottom. Each view
 * is positioned by RelativeLayout rules that refer to the generated Id of the view before it, so
 * the setup calls must run in the order shown. SetupModelBindings then binds these fields to the
 * UserChallengeDetailsViewModel for text, image, visibility and commands.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using FFImageLoading.Cross;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.Views.Fragments.Challenges
{
    /// <summary>
    /// Activity for showing a user challenge
    /// </summary>
    [Activity(MainLauncher = false, Theme = "@style/LorveNexTheme", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class UserChallengeDetailsActivity : ActivityBase<UserChallengeDetailsViewModel>
    {
        /// <summary>
        /// Parent for every view created in code; it is the only view looked up by Id in the
        /// layout.
        /// </summary>
        private RelativeLayout _viewContainer;
        private MvxCachedImageView _iconImageView;
        private TextView _statusTextView;
        private TextView _nameTextView;
        private TextView _messageTextView;
        private TextView _earnedDateTextView;
        private Button _shareButton;
        private Button _closeButton;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.view_challenge_detail);

            _viewContainer = FindViewById<RelativeLayout>(Resource.Id.viewContainer);

            // Name goes first because the icon is placed below it. Each later call likewise needs
            // the Id of the view created just before it, and a field that is still null at that
            // point would throw when its Id is read.
            SetupNameTextView();
            SetupIconView();
            SetupStatusTextView();
            SetupMessageTextView();
            SetupCompletedDateTimeView();
            SetupCloseButton();
        }

        /// <summary>
        /// Every field bound here is created in OnCreate. The bindings therefore depend on OnCreate
        /// having run first.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(_closeButton)
                      .For("Click")
                      .To(vm => vm.CloseCommand);

            BindingSet.Bind(_shareButton)
                      .For("Click")
                      .To(vm => vm.ShareChallengeCommand);

            // ShowShareButton is turned into a view visibility by the "Visibility" converter, so
            // the share button can be hidden while the close button keeps its place.
            BindingSet.Bind(_shareButton)
                      .For("Visibility")
                      .To(vm => vm.ShowShareButton)
                      .WithConversion("Visibility");

            BindingSet.Bind(_shareButton)
                      .For(v => v.Text)
                      .To(vm => vm.ShareButtonText);

            BindingSet.Bind(_iconImageView)
                      .For(v => v.ImagePath)
                      .To(vm => vm.ImagePath);

            BindingSet.Bind(_statusTextView)
                      .To(vm => vm.StatusText);

            BindingSet.Bind(_nameTextView)
                      .To(vm => vm.Name);

            BindingSet.Bind(_messageTextView)
                      .To(vm => vm.EarnedText);

            BindingSet.Bind(_earnedDateTextView)
                      .To(vm => vm.EarnedDateText);

            return true;
        }

        /// <summary>
        /// Builds a square icon of 130 dp on each side, placed 25 dp below the name.
        /// </summary>
        private void SetupIconView()
        {
            // The density-adjusted size is cast to int, which drops any fraction of a pixel.
            var imageSize = (int)this.PixelsFromDP(130);

            var layoutParams = new RelativeLayout.LayoutParams(imageSize, imageSize);
            layoutParams.AddRule(LayoutRules.Below, _nameTextView.Id);
            layoutParams.AddRule(LayoutRules.CenterInParent, 1);
            layoutParams.SetMargins(0, (int)this.PixelsFromDP(25), 0, 0);

            // A generated Id is needed so that the status view can refer to this view in its
            // "Below" rule.
            _iconImageView = new MvxCachedImageView(this)
            {
                Id = Android.Views.View.GenerateViewId(),
                LayoutParameters = layoutParams
            };

            // CenterCrop fills the square and crops whatever falls outside, so images that are not
            // square keep their aspect ratio.
            _iconImageView.SetScaleType(ImageView.ScaleType.CenterCrop);

            _viewContainer.AddView(_iconImageView);
        }

        private void SetupStatusTextView()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Depends on _iconImageView already having been created and given its Id.
            layoutParams.AddRule(LayoutRules.Below, _iconImageView.Id);
            layoutParams.AddRule(LayoutRules.CenterInParent, 1);
            layoutParams.SetMargins((int)this.PixelsFromDP(5), (int)this.PixelsFromDP(20), (int)this.PixelsFromDP(5), 0);

            _statusTextView = new TextView(this)
            {
                Id = Android.Views.View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 20,
                Gravity = GravityFlags.Center,
                Typeface = Typeface.DefaultBold
            };

            // Name and status use the dark text colour and bold type, while the message and date
            // use the light colour at a smaller size.
            _statusTextView.SetTextColor(ZaldevanStyle.ZaldevanDarkTextColor.ToNative());
            _viewContainer.AddView(_statusTextView);
        }

        private void SetupNameTextView()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // The top of the chain is pinned to the container's top edge, so it depends on no
            // other view.
            layoutParams.AddRule(LayoutRules.AlignParentTop, 1);
            layoutParams.AddRule(LayoutRules.CenterHorizontal, 1);
            layoutParams.SetMargins((int)this.PixelsFromDP(5), (int)this.PixelsFromDP(20), (int)this.PixelsFromDP(5), 0);

            _nameTextView = new TextView(this)
            {
                Id = Android.Views.View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 28,
                Gravity = GravityFlags.Center,
                Typeface = Typeface.DefaultBold
            };

            _nameTextView.SetTextColor(ZaldevanStyle.ZaldevanDarkTextColor.ToNative());

            _viewContainer.AddView(_nameTextView);
        }

        private void SetupMessageTextView()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Depends on _statusTextView having been created by SetupStatusTextView.
            layoutParams.AddRule(LayoutRules.Below, _statusTextView.Id);
            layoutParams.AddRule(LayoutRules.CenterInParent, 1);
            // The side margins here are wider (45 dp) than on the other text views, which narrows
            // the column for the longer message text.
            layoutParams.SetMargins((int)this.PixelsFromDP(45), (int)this.PixelsFromDP(25), (int)this.PixelsFromDP(45), 0);

            _messageTextView = new TextView(this)
            {
                Id = Android.Views.View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 16,
                Gravity = GravityFlags.Center,
            };

            _messageTextView.SetTextColor(ZaldevanStyle.ZaldevanLightTextColor.ToNative());

            _viewContainer.AddView(_messageTextView);
        }

        private void SetupCompletedDateTimeView()
        {
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Last link of the vertical chain; it needs _messageTextView to exist.
            layoutParams.AddRule(LayoutRules.Below, _messageTextView.Id);
            layoutParams.AddRule(LayoutRules.CenterInParent, 1);
            layoutParams.SetMargins((int)this.PixelsFromDP(25), (int)this.PixelsFromDP(10), (int)this.PixelsFromDP(25), 0);

            _earnedDateTextView = new TextView(this)
            {
                Id = Android.Views.View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 16,
                Gravity = GravityFlags.Center,
            };

            _earnedDateTextView.SetTextColor(ZaldevanStyle.ZaldevanLightTextColor.ToNative());

            _viewContainer.AddView(_earnedDateTextView);
        }

        /// <summary>
        /// Creates both bottom buttons. The close button must be created first, because the share
        /// button's "Above" rule uses its Id.
        /// </summary>
        private void SetupCloseButton()
        {
            // Both buttons share this height so that they stack as equal bars.
            var buttonHeight = (int)this.PixelsFromDP(60f);

            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, buttonHeight);
            // The close button is anchored to the container's bottom edge, which makes it
            // independent of the text chain above.
            layoutParams.AddRule(LayoutRules.AlignParentBottom, 1);
            layoutParams.SetMargins((int)this.PixelsFromDP(20), 5, (int)this.PixelsFromDP(20), (int)this.PixelsFromDP(25));

            _closeButton = new Button(this)
            {
                Id = Android.Views.View.GenerateViewId(),
                LayoutParameters = layoutParams,
                TextSize = 24,
                Text = "Close"
            };

            // SetAllCaps(false) keeps the label exactly as written instead of letting the button
            // show it in capitals.
            _closeButton.SetAllCaps(false);
            _closeButton.SetTypeface(null, TypefaceStyle.Bold);
            _closeButton.SetBackgroundColor(ZaldevanStyle.ZaldevanYellowColor.ToNative());
            _closeButton.SetTextColor(ZaldevanStyle.ZaldevanDarkTextColor.ToNative());

            _viewContainer.AddView(_closeButton);

            var shareButtonLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, buttonHeight);
            // The share button sits directly above the close button, with a 5 dp gap below it.
            shareButtonLayoutParams.AddRule(LayoutRules.Above, _closeButton.Id);
            shareButtonLayoutParams.SetMargins((int)this.PixelsFromDP(20), 0, (int)this.PixelsFromDP(20), (int)this.PixelsFromDP(5));

            _shareButton = new Button(this)
            {
                Id = Android.Views.View.GenerateViewId(),
                LayoutParameters = shareButtonLayoutParams,
                TextSize = 24
            };

            _shareButton.SetAllCaps(false);
            _shareButton.SetTypeface(null, TypefaceStyle.Bold);
            _shareButton.SetBackgroundColor(ZaldevanStyle.ZaldevanYellowColor.ToNative());
            _shareButton.SetTextColor(ZaldevanStyle.ZaldevanDarkTextColor.ToNative());

            _viewContainer.AddView(_shareButton);
        }
    }
}
