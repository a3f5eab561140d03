/*
 * Shows one trip photo thumbnail. The bound file path is decoded into a bitmap sized for 150 by
 * 150 and set on the image view directly.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using PelraRio.Common.ViewModels.Trips;
using FFImageLoading.Cross;
using LorveNex.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Trips.ViewHolders
{
    public class TripReplayPhotoViewHolder : MvxRecyclerViewHolder
    {
        private MvxCachedImageView _imageView = null;
        private string _imagePath = null;

        public TripReplayPhotoViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            _imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.imageView);

            // Placeholders for loads made through the cached image view's own loader; this
            // holder's setter sets bitmaps itself.
            _imageView.LoadingPlaceholderImagePath = "res:logbook_placeholder.png";
            _imageView.ErrorPlaceholderImagePath = "res:logbook_placeholder.png";
            _imageView.DownsampleWidth = _imageView.Width;

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TripReplayPhotoViewHolder, TripPhotoItemViewModel>();

                set.Bind(this).For(v => v.ImagePath).To(vm => vm.ImagePath);

                set.Apply();
            });
        }

        public string ImagePath
        {
            get => _imagePath;
            set
            {
                _imagePath = value;

                // A null, empty or whitespace path skips decoding; otherwise the file is decoded
                // on each set, at the requested 150 by 150 size.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    var b = ImageHelper.DecodeBitmapForSize(value, 150, 150);
                    _imageView.SetImageBitmap(b);
                }
                else
                {
                    // Clears the bitmap, so a reused cell without a path does not keep the
                    // previous photo.
                    _imageView.SetImageBitmap(null);
                }
            }
        }
    }
}
