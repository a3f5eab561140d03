/*
 * Shows a friend as a circular avatar with a live-status dot inside a nested collection. It binds
 * to a NestedCollectionItemViewModel that wraps a FriendItemViewModel. A touch on the avatar runs
 * the wrapper's TappedCommand, with the wrapper as the parameter.
 */
using Android.Graphics;
using Android.Views;
using PelraRio.Common.ValueConverters;
using PelraRio.Common.ViewModels;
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
    public class FriendThumbnailViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _profilePicImageView;
        private readonly LiveStatusIcon _liveStatus;

        public FriendThumbnailViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _profilePicImageView = itemView.FindViewById<MvxCachedImageView>(2131231451);
            // Crops the avatar to a circle with a border of width 16 in #EDEDED.
            _profilePicImageView.Transformations.Add(new CircleTransformation(16, "#EDEDED"));
            _profilePicImageView.Touch += OnImageTouched;
            _liveStatus = itemView.FindViewById<LiveStatusIcon>(Resource.Id.live_status_icon);
            _liveStatus.Color = Color.Green;

            // Datasource Bindings
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<FriendThumbnailViewHolder, NestedCollectionItemViewModel<FriendItemViewModel>>();
                set.Bind(_profilePicImageView).For(v => v.ImagePath).To(vm => vm.Item.ImagePath);
                set.Bind(_liveStatus).For("Visibility").To(vm => vm.Item.IsLive).WithConversion("Visibility");

                set.Apply();
            });
        }

        private void OnImageTouched(object sender, View.TouchEventArgs e)
        {
            // Touch is raised for every motion event of a gesture (down, each move, up). Acting
            // only on Up runs the command once per tap, after the finger lifts.
            if (e.Event.Action != MotionEventActions.Up)
                return;

            // Touches that arrive before a data context is bound are ignored.
            if (DataContext is NestedCollectionItemViewModel<FriendItemViewModel> viewModel)
            {
                viewModel.TappedCommand.Execute(viewModel);
            }
        }
    }
}
