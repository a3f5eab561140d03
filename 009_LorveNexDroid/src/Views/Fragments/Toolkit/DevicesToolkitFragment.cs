/*
 * Shows the devices screen of the toolkit. It has a list of connected devices, an empty-state
 * panel that swaps with that list, and three cards that each start a connect command. The view
 * model raises two interactions, one when Bluetooth is off and one when location permission is
 * missing. Binding assigns each interaction to a property here, and the property setter wraps it
 * in an MvxInteractionHelper whose callback builds an alert dialog. Both the back button and
 * BackButtonPressed go through GoBack, which closes whichever view model owns the current host
 * activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using LorveNex.Droid.Base;
using LorveNex.Droid.UI.Adapter.Trips;
using LorveNex.Droid.Views.Fragments.StartTrip;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.Views.LayoutManagers;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Device;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using Plugin.Permissions.Abstractions;

namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    /// <summary>
    /// Inside the devices container the fragment replaces the frame without a back-stack entry, but
    /// inside the trip container it is stacked so Back can return from it.
    /// </summary>
    [MvxFragmentPresentation(typeof(DevicesContainerViewModel), Resource.Id.wizard_container_frame, AddToBackStack = false)]
    [MvxFragmentPresentation(typeof(StartTripContainerViewModel), Resource.Id.toolkit_container_frame, AddToBackStack = true)]
    public class DevicesToolkitFragment : FragmentBase<DevicesViewModel>
    {
        /// <summary>
        /// The adapter is built from this fragment's binding context so each device row binds
        /// against the items that ItemsSource supplies.
        /// </summary>
        private ConnectedDevicesRecyclerAdapter _dataAdapter;

        private MvxRecyclerView _recyclerView;
        private FATextView _backButton;
        private RelativeLayout _emptyState;
        private CardView _bullseyeCard;
        private CardView _virtualRodCard;
        private CardView _ralvitorCard;

        /// <summary>
        /// A new helper is created every time binding sets the matching property, and it calls the
        /// paired Raised method when the view model fires the interaction.
        /// </summary>
        private MvxInteractionHelper _bluetoothDisabledInteraction;
        private MvxInteractionHelper _bluetoothUnauthorizedInteraction;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_start_trip_toolkit_devices, null);
            _backButton = view.FindViewById<FATextView>(Resource.Id.toolkit_devices_back_button);
            _emptyState = view.FindViewById<RelativeLayout>(Resource.Id.empty_state_devices);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.toolkit_recycler_devices);
            _bullseyeCard = view.FindViewById<CardView>(Resource.Id.card_connect_bullseye);
            _virtualRodCard = view.FindViewById<CardView>(Resource.Id.card_connect_spot_x);
            _ralvitorCard = view.FindViewById<CardView>(Resource.Id.card_connect_ralvitor);

            // A vertical, non-reversed layout manager, so the first device appears at the top.
            this._recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false));
            // The adapter constructor takes the Android-specific binding context, so the
            // fragment's BindingContext has to be cast to that interface.
            this._dataAdapter = new ConnectedDevicesRecyclerAdapter((MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext)this.BindingContext);
            _recyclerView.Adapter = _dataAdapter;
            // The lambda subscribes for the life of this view and sends taps down the same GoBack
            // path as BackButtonPressed.
            this._backButton.Click += (sender, e) => GoBack();

            return view;
        }
        public override void OnDestroyView()
        {
#pragma warning disable XBU1405 // Avoid leaving the MvvmCross.ViewModels.MvxInteractionHelper.Interaction property as non-null when tearing down a fragment or activity
            // Clearing Interaction detaches the helper from the view model's interaction, so a
            // later raise cannot try to open a dialog on a torn-down view; the null-conditional
            // covers the case where binding never set the property.
            if (this._bluetoothDisabledInteraction?.Interaction != null)
                this._bluetoothDisabledInteraction.Interaction = null;
#pragma warning restore XBU1405 // Avoid leaving the MvvmCross.ViewModels.MvxInteractionHelper.Interaction property as non-null when tearing down a fragment or activity
            base.OnDestroyView();
        }

        protected override bool SetupModelBindings()
        {
            // The two converters are opposites: when DevicesKnown is false the empty state shows
            // and the list is Gone, and when it is true the reverse holds, so exactly one of the
            // two is visible.
            BindingSet.Bind<RelativeLayout>(this._emptyState).For(v => v.Visibility).To(vm => vm.DevicesKnown).WithConversion("InvertedVisibility");
            BindingSet.Bind(this._recyclerView).For(v => v.ItemsSource).To(vm => vm.Devices);
            // ItemClick passes the tapped device item to ShowDeviceDetailsCommand as its
            // parameter.
            BindingSet.Bind(this._recyclerView).For(v => v.ItemClick).To(vm => vm.ShowDeviceDetailsCommand);
            BindingSet.Bind(this._recyclerView).For(v => v.Visibility).To(vm => vm.DevicesKnown).WithConversion("Visibility");
            // The fragment binds to itself so that the view model's interaction objects arrive
            // through the property setters below, which is where the helpers get created.
            BindingSet.Bind(this).For(v => v.BluetoothDisabledInteraction).To(vm => vm.BluetoothDisabledInteraction);
            BindingSet.Bind(this).For(v => v.BluetoothUnauthorizedInteraction).To(vm => vm.BluetoothUnauthorizedInteraction);
            BindingSet.Bind(this._bullseyeCard).For("Click").To(vm => vm.ConnectBullseyeCommand);
            BindingSet.Bind(this._virtualRodCard).For("Click").To(vm => vm.ConnectVRCommand);
            BindingSet.Bind(this._ralvitorCard).For("Click").To(vm => vm.ConnectRalvitorCommand);
            return true;
        }

        /// <summary>
        /// Returns null until binding has assigned an interaction.
        /// </summary>
        public IMvxInteraction BluetoothDisabledInteraction
        {
            get => this._bluetoothDisabledInteraction?.Interaction;
            set => this._bluetoothDisabledInteraction = new MvxInteractionHelper(value, BluetoothDisabledInteractionRaised);
        }

        /// <summary>
        /// OK only dismisses the dialog, while the neutral Settings button opens the system
        /// Bluetooth settings screen with request code 0.
        /// </summary>
        private void BluetoothDisabledInteractionRaised()
        {
            var builder = new AlertDialog.Builder(this.Activity, Resource.Style.SecondaryColorOverlay);
            var alert = builder.Create();
            alert.SetTitle("Bluetooth Disabled");
            alert.SetMessage("Turn on Bluetooth to Allow Zaldevan to Connect to Accessories");
            alert.SetButton("OK", (c, ev) => {
                alert.Dismiss();
            });
            alert.SetButton3("Settings", (c, ev) => {
                var intent = new Intent(global::Android.Provider.Settings.ActionBluetoothSettings);
                StartActivityForResult(intent, 0);
            });
            alert.Show();
        }

        public IMvxInteraction BluetoothUnauthorizedInteraction
        {
            get => _bluetoothUnauthorizedInteraction?.Interaction;
            set => _bluetoothUnauthorizedInteraction = new MvxInteractionHelper(value, BluetoothUnauthorizedInteractionRaised);
        }

        private void BluetoothUnauthorizedInteractionRaised()
        {
            var builder = new AlertDialog.Builder(this.Activity, Resource.Style.SecondaryColorOverlay);
            var alert = builder.Create();
            alert.SetTitle("Location Permission Required");
            alert.SetMessage("Location permission is required to connect to Bluetooth devices.");
            alert.SetButton("OK", (c, ev) => {
                alert.Dismiss();
            });
            // When location is already granted the view model is told at once. Otherwise the view
            // model is first asked whether to go ahead, presumably after explaining to the user,
            // and only then is permission checked or requested. Only a Granted result calls
            // BluetoothPermissionGranted, and any other status, or a false answer, leaves the view
            // model untouched.
            alert.SetButton3("Grant Permission", async (c, ev) => {
                var permissionGranted = await PermissionsHelper.PermissionIsGranted(Permission.Location);

                if (permissionGranted)
                {
                    ViewModel.BluetoothPermissionGranted();
                }
                else
                {
                    if (await ViewModel.InformUserWhyWeNeedBackgroundLocationAccess())
                    {
                        var alwaysInUseLocationPermissionStatus = await PermissionsHelper.CheckOrRequest(Permission.Location, true);

                        if (alwaysInUseLocationPermissionStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                        {
                            ViewModel.BluetoothPermissionGranted();
                        }
                    }
                }
            });
            alert.Show();
        }

        /// <summary>
        /// A public entry point for hosts that handle the hardware back key; it takes the same path
        /// as the on-screen back arrow.
        /// </summary>
        public void BackButtonPressed()
        {
            GoBack();
        }

        private void GoBack()
        {
            // When this fragment sits in ConnectedDevicesContainerActivity, that activity's view
            // model is closed, ending the whole container; in any other host only this fragment's
            // view model is closed.
            if (Activity is ConnectedDevicesContainerActivity activity)
            {
                activity.ViewModel.CloseCommand.Execute();
            }
            else
            {
                ViewModel.CloseCommand.Execute();
            }
        }
    }
}
