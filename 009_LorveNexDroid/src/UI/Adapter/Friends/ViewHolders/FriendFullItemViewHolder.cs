/*
 * Shows one friend-status row with avatar, name, handle, a live indicator and accept/decline
 * actions for a request. Display values are bound from the nested FriendViewModel once a
 * FriendStatusItemViewModel is set as data context. The accept and decline labels are wired by
 * plain click handlers rather than bindings. Each handler reads DataContext at tap time, so a
 * recycled holder acts on whichever row it is showing now.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ValueConverters;
using PelraRio.Common.ViewModels.Friends;
using FFImageLoading.Cross;
using FFImageLoading.Transformations;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Friends.ViewHolders
{
    public class FriendFullItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _profilePicImageView;
        private readonly TextView _nameTextView;
        private readonly TextView _handleTextView;
        private readonly TextView _acceptTextView;
        private readonly TextView _declineTextView;
        private readonly LiveStatusIcon _liveStatusView;

        public FriendFullItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _profilePicImageView = itemView.FindViewById<MvxCachedImageView>(2131231463);
            _nameTextView = itemView.FindViewById<TextView>(2131231465);
            _handleTextView = itemView.FindViewById<TextView>(Resource.Id.item_handle);
            _acceptTextView = itemView.FindViewById<TextView>(Resource.Id.item_request_accept);
            _declineTextView = itemView.FindViewById<TextView>(Resource.Id.item_request_decline);
            _liveStatusView = ItemView.FindViewById<LiveStatusIcon>(Resource.Id.item_live_status);

            // When the avatar fails to load, the image named "profile" is shown instead.
            _profilePicImageView.ErrorPlaceholderImagePath = "profile";
            _profilePicImageView.Transformations.Add(new CircleTransformation(16, "#EDEDED"));
            _liveStatusView.Color = Color.Green;

            _acceptTextView.Click += (sender, e) =>
            {
                // The pattern match skips taps that come before a view model is bound, or when the
                // data context is another type. Comparing the null-conditional CanExecute result
                // to true also skips a missing command or one that refuses to run. The view model
                // itself is passed as the command parameter.
                if (DataContext is FriendStatusItemViewModel viewModel && viewModel.AcceptRequestCommand?.CanExecute(viewModel) == true)
                {
                    viewModel.AcceptRequestCommand.Execute(viewModel);
                }
            };
            _declineTextView.Click += (sender, e) =>
            {
                if (DataContext is FriendStatusItemViewModel viewModel && viewModel.DeclineRequestCommand?.CanExecute(viewModel) == true)
                {
                    viewModel.DeclineRequestCommand.Execute(viewModel);
                }
            };

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<FriendFullItemViewHolder, FriendStatusItemViewModel>();
                set.Bind(_profilePicImageView).For(v => v.ImagePath).To(vm => vm.FriendViewModel.ImagePath);
                set.Bind(_nameTextView).To(vm => vm.FriendViewModel.FullName);
                // Prefixes the handle with "@", so a handle of "abc" displays as "@abc".
                set.Bind(_handleTextView).To(vm => vm.FriendViewModel.Handle).WithConversion(new StringFormatterConverter("@{0}"));
                set.Bind(_acceptTextView).For("Visibility").To(vm => vm.CanAccept).WithConversion("Visibility");
                set.Bind(_liveStatusView).For("Visibility").To(vm => vm.FriendViewModel.IsLive).WithConversion("Visibility");

                set.Apply();
            });
        }
    }
}
