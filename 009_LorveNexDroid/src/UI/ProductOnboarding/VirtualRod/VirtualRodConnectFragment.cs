/*
 * Builds the VirtualRod connect step on the shared content screen: a rod logo inside
 * ContentContainer and two tappable text links at the bottom of OuterViewContainer. Bindings send
 * the link taps to the view model's learn-more and troubleshooting commands, and they attach two
 * interactions from the view model to this fragment. When the view model raises one of these
 * interactions, the fragment shows an alert. One alert offers the Bluetooth settings screen. The
 * other checks for or requests location permission and reports a grant back to the view model.
 */
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.ProductOnboarding.Base;
using LorveNex.Droid.Views;
using MvvmCross.ViewModels;
using Plugin.Permissions.Abstractions;
using System;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodConnectFragment : BaseContentFragment<VirtualRodConnectViewModel>
    {
        /// <summary>
        /// Created in OnCreateView and bound to the view model's commands in SetupModelBindings.
        /// </summary>
        private TextView _learnMoreTextView;
        private TextView _troubleshootTextView;
        /// <summary>
        /// Each helper pairs an interaction received through binding with the method that shows its
        /// alert; the public properties at the end replace the helper on every set.
        /// </summary>
        private MvxInteractionHelper _bluetoothDisabledInteraction;
        private MvxInteractionHelper _bluetoothUnauthorizedInteraction;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // The logo is placed before the links, and both rely on containers the base
            // OnCreateView has already built.
            SetupRodImage();
            SetupWeblinksButtons();

            return view;
        }

        private void SetupRodImage()
        {
            // Zero width and height make both dimensions match-constraint, so the image fills the
            // area between the four connections below.
            var layoutParams = new AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams(0, 0);
            var rodImageView = new ImageView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams
            };
            // FitEnd scales the logo to fit inside that area, keeps its aspect ratio, and aligns
            // it to the bottom-right.
            rodImageView.SetScaleType(ImageView.ScaleType.FitEnd);

            rodImageView.SetImageDrawable(ResourcesCompat.GetDrawable(Resources, Resource.Drawable.virtual_rod_logo, null));

            ContentContainer.AddView(rodImageView);
            using (var constraintSet = ContentContainer.GetNewConstraintSet())
            {
                constraintSet.Connect(rodImageView.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Left, ContentContainer.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Left, (int)ViewExtensions.PixelsFromDP(Context, 40f));
                // The right edge has no margin while the left has 40 dp, so the image area is
                // offset to the right; the top is 25 dp and the bottom 50 dp in from the
                // container.
                constraintSet.Connect(rodImageView.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Right, ContentContainer.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Right);
                constraintSet.Connect(rodImageView.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Top, ContentContainer.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Top, (int)ViewExtensions.PixelsFromDP(Context, 25f));
                constraintSet.Connect(rodImageView.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Bottom, ContentContainer.Id, AndroidX.ConstraintLayout.Widget.ConstraintSet.Bottom, (int)ViewExtensions.PixelsFromDP(Context, 50f));

                constraintSet.ApplyTo(ContentContainer);
            }

            // Raises the image above its siblings in the container's drawing order.
            rodImageView.BringToFront();
        }

        private void SetupWeblinksButtons()
        {
            // These RelativeLayout rules, full width and aligned to the parent's bottom with a 25
            // dp bottom margin, only take effect when OuterViewContainer is a RelativeLayout.
            var layoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            layoutParams.SetMargins(0, 0, 0, (int)ViewExtensions.PixelsFromDP(Context, 25f));

            var containerLayout = new LinearLayout(Context)
            {
                LayoutParameters = layoutParams,
                Orientation = Orientation.Vertical
            };

            // A height of 0 with weight 1 on both links lets the vertical LinearLayout size them
            // by weight rather than by their own measured height.
            var learnMoreLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 0)
            {
                Weight = 1F
            };

            _learnMoreTextView = new TextView(Context)
            {
                LayoutParameters = learnMoreLayoutParams,
                Gravity = GravityFlags.Center,
                TextSize = 16F
            };

            var learnMoreText = "Don't have a Virtual Rod? Learn More.";
            var spannableLearnMoreText = new SpannableString(learnMoreText);
            // The split point is the length of the literal prefix. "Don't have a Virtual Rod?" is
            // 25 characters, so white covers 0–25 and the accent covers 25–37, which includes "
            // Learn More.". The prefix literal must stay identical to the start of learnMoreText.
            spannableLearnMoreText.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.White), 0, "Don't have a Virtual Rod?".Length, SpanTypes.InclusiveInclusive);
            // The link part takes the RGB 249, 182, 38 colour while the question stays white;
            // InclusiveInclusive also extends each span over text inserted at its edges.
            spannableLearnMoreText.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Rgb(249, 182, 38)), "Don't have a Virtual Rod?".Length, learnMoreText.Length, SpanTypes.InclusiveInclusive);
            _learnMoreTextView.TextFormatted = spannableLearnMoreText;
            containerLayout.AddView(_learnMoreTextView);

            var troubleshootLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 0)
            {
                Weight = 1F
            };
            // An 8 dp top margin separates the troubleshoot link from the learn-more link above
            // it.
            troubleshootLayoutParams.SetMargins(0, (int)ViewExtensions.PixelsFromDP(Context, 8f), 0, 0);

            _troubleshootTextView = new TextView(Context)
            {
                LayoutParameters = troubleshootLayoutParams,
                Gravity = GravityFlags.Center,
                TextSize = 16F
            };

            var troubleshootText = "Having trouble? Troubleshoot";
            var spannabletroubleShootText = new SpannableString(troubleshootText);
            // Same split as the learn-more text: "Having trouble?" is 15 characters, so white
            // covers 0–15 and the accent covers 15–28, the full length.
            spannabletroubleShootText.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.White), 0, "Having trouble?".Length, SpanTypes.InclusiveInclusive);
            spannabletroubleShootText.SetSpan(new ForegroundColorSpan(Android.Graphics.Color.Rgb(249, 182, 38)), "Having trouble?".Length, troubleshootText.Length, SpanTypes.InclusiveInclusive);
            _troubleshootTextView.TextFormatted = spannabletroubleShootText;
            containerLayout.AddView(_troubleshootTextView);

            // The links go into the outer container rather than ContentContainer, so they sit
            // outside the constraint layout that holds the logo.
            OuterViewContainer.AddView(containerLayout);
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // The whole text view takes the click, so a tap anywhere on either line, including its
            // white question, runs the command.
            BindingSet.Bind(_learnMoreTextView).For("Click").To(vm => vm.LearnMoreCommand);
            BindingSet.Bind(_troubleshootTextView).For("Click").To(vm => vm.TroubleshootingCommand);
            // Binding to this fragment makes the framework call the interaction property setters
            // at the end, which wrap the view model's interactions.
            BindingSet.Bind(this).For(v => v.BluetoothDisabledInteraction).To(vm => vm.BluetoothDisabledInteraction);
            BindingSet.Bind(this).For(v => v.BluetoothUnauthorizedInteraction).To(vm => vm.BluetoothUnauthorizedInteraction);

            return true;
        }

        /// <summary>
        /// Runs when the view model raises the Bluetooth-disabled interaction; the alert has an OK
        /// button that dismisses it and a shortcut to the system Bluetooth settings.
        /// </summary>
        private void BluetoothDisabledInteractionRaised()
        {
            var builder = new Android.App.AlertDialog.Builder(Activity, Resource.Style.BaseAlertDialog);
            Android.App.AlertDialog alert = builder.Create();
            alert.SetTitle("Bluetooth Disabled");
            alert.SetMessage("Turn on Bluetooth to Allow Zaldevan to Connect to Accessories");

            alert.SetButton("OK", (c, ev) =>
            {
                alert.Dismiss();
            });

            // SetButton3 sets the neutral button, so Settings appears next to OK instead of
            // replacing it.
            alert.SetButton3("Settings", (c, ev) =>
            {
                Intent intent = new Intent(Android.Provider.Settings.ActionBluetoothSettings);
                // Opens the system Bluetooth settings screen through its standard intent action,
                // with request code 0.
                StartActivityForResult(intent, 0);
            });

            alert.Show();
        }

        /// <summary>
        /// Runs when the view model raises the Bluetooth-unauthorized interaction; the Grant
        /// Permission button tells the view model once location permission is granted.
        /// </summary>
        private void BluetoothUnauthorizedInteractionRaised()
        {
            var builder = new Android.App.AlertDialog.Builder(Activity, Resource.Style.BaseAlertDialog);
            Android.App.AlertDialog alert = builder.Create();
            alert.SetTitle("Location Permission Required");
            alert.SetMessage("Location permission is required to connect to Bluetooth devices.");

            alert.SetButton("OK", (c, ev) =>
            {
                alert.Dismiss();
            });

            alert.SetButton3("Grant Permission", async (c, ev) =>
            {
                // If location permission is already granted, the view model is told at once and no
                // prompt is shown.
                bool permissionGranted = await PelraRio.Common.Services.Device.PermissionsHelper.PermissionIsGranted(Permission.Location);
                if (permissionGranted)
                {
                    ViewModel.BluetoothPermissionGranted();
                }
                else
                {
                    // Otherwise the view model first explains why location access is needed. The
                    // permission is checked or requested only if that returns true. The view model
                    // is notified only on Granted, so a denial or a false explanation result
                    // leaves it uninformed.
                    bool informUserSuccess = await ViewModel.InformUserWhyWeNeedBackgroundLocationAccess();
                    if (informUserSuccess)
                    {
                        PermissionStatus alwaysInUseLocationPermissionStatus = await PelraRio.Common.Services.Device.PermissionsHelper.CheckOrRequest(Permission.Location, true);
                        if (alwaysInUseLocationPermissionStatus == PermissionStatus.Granted)
                        {
                            ViewModel.BluetoothPermissionGranted();
                        }
                    }
                }
            });

            alert.Show();
        }

        /// <summary>
        /// Each set, including a set to null, builds a new helper around the incoming interaction;
        /// the getter returns the wrapped interaction, or null before any set.
        /// </summary>
        public IMvxInteraction BluetoothDisabledInteraction { get => _bluetoothDisabledInteraction?.Interaction; set => _bluetoothDisabledInteraction = new MvxInteractionHelper(value, BluetoothDisabledInteractionRaised); }
        public IMvxInteraction BluetoothUnauthorizedInteraction { get => _bluetoothUnauthorizedInteraction?.Interaction; set => _bluetoothUnauthorizedInteraction = new MvxInteractionHelper(value, BluetoothUnauthorizedInteractionRaised); }
    }
}
