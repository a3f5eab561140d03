/*
 * A generic base fragment for the add-device screens. It inflates one shared support-call layout
 * and stores its widgets in protected fields so subclasses can reach them. It then binds those
 * widgets to the text, command and visibility members that every BaseAddDeviceViewModel exposes.
 * SetupModelBindings reads the fields that OnCreateView assigns, so the bindings only attach to
 * real widgets once the view has been inflated.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.Services;

namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    /// <summary>
    /// The third argument adds the fragment to the back stack in both hosts, so Back returns to the
    /// previous fragment in either container frame.
    /// </summary>
    [MvxFragmentPresentation(typeof(DevicesContainerViewModel), Resource.Id.wizard_container_frame, true)]
    [MvxFragmentPresentation(typeof(StartTripContainerViewModel), Resource.Id.toolkit_container_frame, true)]
    public class BaseAddDeviceFragment<T> : FragmentBase<T> where T: BaseAddDeviceViewModel
    {
        /// <summary>
        /// These are protected rather than private so subclasses can restyle or rebind the same
        /// widgets after this class has looked them up.
        /// </summary>
        protected TextView _header;
        protected TextView _body;
        protected Button _cancelCloseButton;
        protected FATextView _backButton;
        protected TextView _title;
        protected TextView _learnMore;
        protected Button _supportButton;
        protected Button _tryAgainButton;
        protected LinearLayout _supportButtonContainer;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view that the base call returns is discarded, and the layout below replaces it.
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate inflates through the MvvmCross binding context, so any bindings
            // declared in the layout XML attach to this fragment's view model; a null root means
            // the view is not attached to the container here.
            var view = this.BindingInflate(Resource.Layout.layout_add_support_call, null);
            _header = view.FindViewById<TextView>(Resource.Id.custom_support_header_call);
            _body = view.FindViewById<TextView>(Resource.Id.custom_support_body_call);
            _cancelCloseButton = view.FindViewById<Button>(Resource.Id.custom_support_cancel_close_button_call);
            _backButton = view.FindViewById<FATextView>(Resource.Id.back_button_call);
            _title = view.FindViewById<TextView>(Resource.Id.custom_wf_title);
            _learnMore = view.FindViewById<TextView>(Resource.Id.custom_support_learn_more);
            _supportButton = view.FindViewById<Button>(Resource.Id.custom_support_button);
            _tryAgainButton = view.FindViewById<Button>(Resource.Id.custom_support_tryagain_button);
            _supportButtonContainer = view.FindViewById<LinearLayout>(Resource.Id.custom_support_button_container);

            return view;
        }

        protected override bool SetupModelBindings()
        {
            // The same button gets two bindings: its label comes from the view model, and the next
            // line, which has no For, uses the Button's default target, its click, to run
            // ButtonPressedCommand.
            BindingSet.Bind(this._cancelCloseButton).For(v => v.Text).To(vm => vm.CancelCloseButtonText);
            BindingSet.Bind(this._cancelCloseButton).To(vm => vm.ButtonPressedCommand);
            // With no For, a TextView binds its Text, so header, body and title show the view
            // model strings directly.
            BindingSet.Bind(this._header).To(vm => vm.Header);
            BindingSet.Bind(this._body).To(vm => vm.Body);
            BindingSet.Bind(this._title).To(vm => vm.Title);
            BindingSet.Bind(this._backButton).For("Click").To(vm => vm.CloseCommand);
            BindingSet.Bind(this._learnMore).To(vm => vm.LearnMore);
            BindingSet.Bind(this._learnMore).For("Click").To(vm => vm.LearnMoreCommand);
            BindingSet.Bind(this._supportButton).For("Click").To(vm => vm.TechSupportCommand);
            BindingSet.Bind(this._supportButton).For(v => v.Text).To(vm => vm.TechSupportButton);
            // The Visibility converter turns the bool into Visible or Gone, so the support button
            // takes no space when ShowTechSupport is false.
            BindingSet.Bind(this._supportButton).For(v => v.Visibility).To(vm => vm.ShowTechSupport).WithConversion("Visibility");
            BindingSet.Bind(this._tryAgainButton).For("Click").To(vm => vm.TryAgainCommand);
            BindingSet.Bind(this._tryAgainButton).For(v => v.Text).To(vm => vm.TryAgainButton);
            // The try-again button follows the same pattern as the support button, and each one
            // can be hidden on its own.
            BindingSet.Bind(this._tryAgainButton).For(v => v.Visibility).To(vm => vm.ShowTryAgain).WithConversion("Visibility");
            return true;
        }
    }
}
