/*
 * Shows the user profile header with name, handle and a settings label whose visibility follows
 * ShowSettingsButton. Text and visibility are bound once a UserProfileHeaderViewModel becomes the
 * data context. The settings label's typeface is set straight away in the constructor.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ValueConverters;
using PelraRio.Common.ViewModels.Profile.Header;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Plugin.CurrentActivity;

namespace LorveNex.Droid.UI.Adapter.User.ViewHolders
{
    public class UserProfileHeaderViewHolder : MvxRecyclerViewHolder
    {
        private readonly TextView _nameTextView;
        private readonly TextView _handleTextView;
        private readonly TextView _settingsTextView;

        public UserProfileHeaderViewHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView, bindingContext)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.item_user_name);
            _handleTextView = itemView.FindViewById<TextView>(Resource.Id.item_user_handle);
            _settingsTextView = itemView.FindViewById<TextView>(Resource.Id.item_account_action);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<UserProfileHeaderViewHolder, UserProfileHeaderViewModel>();
                set.Bind(_nameTextView).To(vm => vm.Name);
                // The handle is shown as given, with no "@" prefix added here.
                set.Bind(_handleTextView).To(vm => vm.Handle);
                set.Bind(_settingsTextView).For("Visibility").To(vm => vm.ShowSettingsButton).WithConversion("Visibility");
                set.Apply();
            });
            // Loads the font file from the assets of the current activity through the
            // CurrentActivity plugin, so an activity must be current when this holder is built.
            _settingsTextView.Typeface = Typeface.CreateFromAsset(CrossCurrentActivity.Current.Activity.Assets, "FontAwesome5-Solid.otf");
        }
    }
}
