/*
 * Bottom-sheet dialog that introduces going live, with a title, body text, a don't-show-again
 * switch, a go-live button and a live status icon. OnCreateView inflates the binding-aware layout
 * and caches each child view in a field. SetupModelBindings then wires those fields to the view
 * model, so it depends on the views having been found first. Two bindable properties on the
 * fragment itself turn view-model flags into view changes that plain bindings don't express.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using LorveNex.Droid.Views.Subviews;
using RelativeLayout = Android.Widget.RelativeLayout;
using PelraRio.Common.ViewModels.FishMode;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.FishMode
{
    [MvxDialogFragmentPresentation]
    public class GoLiveIntroFragment : BottomSheetBase<GoLiveIntroViewModel>
    {
        TextView _titleTextView;
        TextView _bodyTextView;
        Switch _dontShowSwitch;
        Button _goLiveButton;
        RelativeLayout _dontShowContainer;
        LiveStatusIcon _liveStatusIcon;

        protected override View BottomElement => _goLiveButton;
        bool _buttonEnabled;
        /// <summary>
        /// Bound to EnableButton alongside the button's Enabled binding, so a disabled button is
        /// also hidden. Invisible keeps its space in the layout, unlike Gone.
        /// </summary>
        public bool ButtonEnabled
        {
            get => _buttonEnabled;
            set
            {
                _buttonEnabled = value;
                _goLiveButton.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Write-only binding target: the getter always returns false and the binding is one-way,
        /// so reading it says nothing about the body's current alignment. True centers the body
        /// horizontally and false left-aligns it.
        /// </summary>
        public bool CenterBody
        {
            get => false;
            set
            {
                _bodyTextView.Gravity = value ? GravityFlags.CenterHorizontal : GravityFlags.Left;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.go_live_intro_fragment, null);

            _titleTextView = view.FindViewById<TextView>(Resource.Id.text_title);
            _bodyTextView = view.FindViewById<TextView>(Resource.Id.text_body);
            _dontShowSwitch = view.FindViewById<Switch>(Resource.Id.switch_dont_show);
            _goLiveButton = view.FindViewById<Button>(Resource.Id.button_go_live);
            _dontShowContainer = view.FindViewById<RelativeLayout>(Resource.Id.container_dont_show);
            _liveStatusIcon = view.FindViewById<LiveStatusIcon>(Resource.Id.live_status);

            return view;
        }

        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(_titleTextView).To<GoLiveIntroViewModel>(vm => vm.Title);
            BindingSet.Bind(_bodyTextView).To<GoLiveIntroViewModel>(vm => vm.BodyText);
            BindingSet.Bind(_dontShowSwitch).To<GoLiveIntroViewModel>(vm => vm.DontShowAgain);
            // The Visibility converter turns the ShowDontShow flag into a view visibility for the
            // whole switch row.
            BindingSet.Bind(_dontShowContainer).For("Visibility").To<GoLiveIntroViewModel>(vm => vm.ShowDontShow).WithConversion("Visibility");
            BindingSet.Bind(_goLiveButton).For("Click").To<GoLiveIntroViewModel>(vm => vm.ButtonCommand);
            BindingSet.Bind(_goLiveButton).For(v => v.Enabled).To<GoLiveIntroViewModel>(vm => vm.EnableButton);
            BindingSet.Bind(this).For(v => v.ButtonEnabled).To<GoLiveIntroViewModel>(vm => vm.EnableButton);
            BindingSet.Bind(_goLiveButton).For(v => v.Text).To<GoLiveIntroViewModel>(vm => vm.ButtonText);
            // IconColor is converted to a platform color before it reaches the icon.
            BindingSet.Bind(_liveStatusIcon).For(v => v.Color).To<GoLiveIntroViewModel>(vm => vm.IconColor).WithConversion("NativeColor");
            BindingSet.Bind(this).For(v => v.CenterBody).To<GoLiveIntroViewModel>(vm => vm.CenterBody).OneWay();

            return true;
        }

    }
}
