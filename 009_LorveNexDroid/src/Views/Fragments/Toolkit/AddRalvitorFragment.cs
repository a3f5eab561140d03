/*
 * Extends the base add-device screen by adding a connect-by-IP button to the layout the base
 * inflates. The button goes under the upsell container, and the inherited support-button container
 * is moved to sit centred below the new button. The button's text, command and visibility are
 * bound to the view model in SetupModelBindings. That step uses the button created in
 * OnCreateView, so it must run after it.
 */
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;
using Android.Content;
using Android.Util;

using AndroidX.ConstraintLayout.Widget;

using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding;
using MvvmCross.Plugin.Color.Platforms.Android;

using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common;

using LorveNex.Droid.Extensions;


namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    [MvxFragmentPresentation(typeof(DevicesContainerViewModel), Resource.Id.connectedDevicesContentFrame, addToBackStack: false)]
    [MvxFragmentPresentation(typeof(StartTripContainerViewModel), Resource.Id.startTripConnectedDevicesFrame, addToBackStack: false)]
    public class AddRalvitorFragment : BaseAddDeviceFragment<AddRalvitorViewModel>
    {
        Button _connectByIpButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base inflates the layout and sets _supportButtonContainer, and both are adjusted
            // below.
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            _connectByIpButton = new Button(view.Context);
            // A generated id is needed because the support container is placed with
            // LayoutRules.Below against this id. A view without an id gives the rule nothing to
            // refer to.
            _connectByIpButton.Id = View.GenerateViewId();
            _connectByIpButton.SetBackgroundColor(ZaldevanStyle.ZaldevanYellowColor.ToNativeColor());
            _connectByIpButton.SetTextSize(ComplexUnitType.Sp, 20f);
            _connectByIpButton.SetTypeface(null, TypefaceStyle.Bold);
            _connectByIpButton.SetTextColor(Color.Black);
            _connectByIpButton.SetAllCaps(false);

            // The button is full width and 50dp high, with 20dp margins on the top, left and
            // right. The values are converted to pixels for the layout params.
            var newBtnLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)Extensions.ViewExtensions.PixelsFromDP(Context, 50));
            newBtnLayoutParams.TopMargin = (int)(Extensions.ViewExtensions.PixelsFromDP(Context, 20));
            newBtnLayoutParams.RightMargin = (int)(Extensions.ViewExtensions.PixelsFromDP(Context, 20));
            newBtnLayoutParams.LeftMargin = (int)(Extensions.ViewExtensions.PixelsFromDP(Context, 20));
            newBtnLayoutParams.AddRule(LayoutRules.Below, Resource.Id.addRalvitorUpsellContainer);

            _connectByIpButton.LayoutParameters = newBtnLayoutParams;

            // The button is added to the RelativeLayout root, so the RelativeLayout rules above
            // take effect.
            var rootView = view.FindViewById<RelativeLayout>(Resource.Id.addRalvitorFragmentMasterView);
            rootView.AddView(_connectByIpButton);

            var buttonContainerParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            buttonContainerParams.AddRule(LayoutRules.CenterHorizontal);
            buttonContainerParams.AddRule(LayoutRules.Below, _connectByIpButton.Id);

            // These params replace the container's existing params entirely, so any placement
            // rules it had before are dropped in favour of centring below the new button.
            _supportButtonContainer.LayoutParameters = buttonContainerParams;

            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_connectByIpButton).For(v => v.Text).To(vm => vm.ConnectByIpText);
            // With no For target, this binds the command to the button's default binding target.
            BindingSet.Bind(_connectByIpButton).To(vm => vm.ConnectByIpCommand);
            // True shows the button and false hides it.
            BindingSet.Bind(_connectByIpButton).For("Visibility").To(vm => vm.ShowConnectByIp).WithConversion("Visibility");

            return true;
        }
    }
}
