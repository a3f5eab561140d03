/*
 * Binds one catch-photo row directly to a ZaldevanVisionCatch domain object rather than a view
 * model, so the cached image view loads from the catch's ImagePath. The image is downsampled to
 * 100 by 100, and DelayBind attaches the binding once the first DataContext arrives.
 */
using System.Linq.Expressions;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.ViewModels.AnglrVision;
using FFImageLoading.Cross;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.AnglrVision.ViewHolders
{
    public class VisionTripCatchPhotoViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _imageView;

        public VisionTripCatchPhotoViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.edit_vision_trip_catch_photo_cached_imageview);
            _imageView.DownsampleWidth = 100;
            _imageView.DownsampleHeight = 100;

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<VisionTripCatchPhotoViewHolder, ZaldevanVisionCatch>();
                // The loader reads the image from this path string, so a change to the catch's
                // ImagePath reloads the row's picture.
                bindingSet.Bind(_imageView).For(v => v.ImagePath).To(vm => vm.ImagePath);
                bindingSet.Apply();
            });
        }
    }
}
