/*
 * Shows one gear tile on a trip: a name and an image loaded from a stream. An "add gear" tile
 * shows a plus icon in place of the image. A placeholder is shown from construction, and the
 * ImageStream setter decides between placeholder, plus icon or an asynchronous load through
 * FFImageLoading. The name is cleared when the view is recycled.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Trips;
using FFImageLoading;
using FFImageLoading.Cross;
using LorveNex.Droid.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;

namespace LorveNex.Droid.UI.Adapter.Trips.ViewHolders
{
    public class TripGearViewHolder : MvxRecyclerViewHolder
    {
        private MvxCachedImageView _imageView = null;
        private TextView _nameTextView = null;
        private Context _context = null;
        private Func<System.Threading.CancellationToken, Task<System.IO.Stream>> _imageStream = null;

        public TripGearViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            _context = itemView.Context;

            _imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.imageView);
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.textViewName);

            // The placeholder is shown before any data arrives, so a new tile is never blank.
            ShowPlaceholder();

            _imageView.DownsampleWidth = _imageView.Width;

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TripGearViewHolder, TripDetailsUserGearItemViewModel>();

                // The ImageStream setter reads IsAddGear, so the outcome depends on IsAddGear
                // already holding this row's value when the stream is set.
                set.Bind(this).For(v => v.IsAddGear).To(vm => vm.IsAddGear);
                set.Bind(this).For(v => v.ImageStream).To(vm => vm.ImageStream);

                set.Bind(_nameTextView).To(vm => vm.Name);

                set.Apply();
            });
        }

        public Func<System.Threading.CancellationToken, Task<System.IO.Stream>> ImageStream
        {
            get => _imageStream;
            set
            {
                _imageStream = value;

                // With no stream there is nothing to load; this check comes before the add-gear
                // check, so an add-gear row with a null stream shows the placeholder, not the plus
                // icon.
                if (value == null)
                {
                    ShowPlaceholder();
                    return;
                }

                // The add-gear tile shows the plus icon scaled to fit and never loads the stream.
                if (IsAddGear)
                {
                    _imageView.SetImageDrawable(_context.DrawableForName("plus"));
                    _imageView.SetScaleType(ImageView.ScaleType.FitCenter);
                    return;
                }

                // Loads asynchronously. On success the image is cropped to fill the tile; on
                // failure the placeholder replaces it.
                ImageService.Instance
                    .LoadStream(value)
                    .Success(() =>
                    {
                        _imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
                    })
                    .Error(e =>
                    {
                        ShowPlaceholder();
                    })
                    .Into(_imageView);
            }
        }

        public bool IsAddGear { get; set; }

        /// <summary>
        /// Centered without scaling, as opposed to CenterCrop for loaded photos and FitCenter for
        /// the plus icon.
        /// </summary>
        private void ShowPlaceholder()
        {
            _imageView.SetImageDrawable(_context.DrawableForName("vessel_placeholder"));
            _imageView.SetScaleType(ImageView.ScaleType.Center);
        }

        /// <summary>
        /// Only the name is cleared here; the image changes when the next ImageStream value is set.
        /// </summary>
        public override void OnViewRecycled()
        {
            base.OnViewRecycled();

            _nameTextView.Text = string.Empty;
        }
    }
}
