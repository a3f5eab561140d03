/*
 * Binds one detected-image row. An MvxCachedImageView gets its picture from the
 * FishPhotoItemViewModel's stream function rather than from a path. DelayBind defers the binding
 * set until the holder first receives a DataContext, after which MvvmCross re-targets the same
 * bindings when the row is recycled.
 */
using System.Linq.Expressions;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.AnglrVision;
using FFImageLoading.Cross;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.AnglrVision.ViewHolders
{
    public class DetectedImageViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _imageView;

        public DetectedImageViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.detected_image_image);
            // Asks the image loader to downsample to 100 wide by 100 high, so small thumbnails are
            // not decoded at full size.
            _imageView.DownsampleWidth = 100;
            _imageView.DownsampleHeight = 100;

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<DetectedImageViewHolder, FishPhotoItemViewModel>();
                bindingSet.Bind(_imageView).For(v => v.ImageStream).To(vm => vm.StreamFunc);
                bindingSet.Apply();
            });
        }
    }
}
