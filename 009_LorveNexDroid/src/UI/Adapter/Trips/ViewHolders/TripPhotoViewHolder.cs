/*
 * Binds one trip photo row of a recycler list to its item view model, which supplies a photo, a
 * waypoint type icon and a label. The constructor finds the child views and defers the bindings
 * until a data context arrives. The photo can arrive either as an image path or as a stream
 * factory, and both go into the same image view. Recycling clears both image paths so a reused row
 * does not keep the previous item's images.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Trips;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using FFImageLoading;
using System;
using AndroidX.RecyclerView.Widget;
using System.Threading.Tasks;
using System.Threading;
using System.IO;

namespace LorveNex.Droid.UI.Adapter.Trips.ViewHolders
{
    public class TripPhotoViewHolder : MvxRecyclerViewHolder
    {
        private MvxCachedImageView _imageView;
        private MvxCachedImageView _waypointTypeImageView;
        private TextView _labelTextView;
        private Func<CancellationToken, Task<Stream>> _imageStream;
        
        private readonly Context _context;

        public TripPhotoViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _context = itemView.Context;
            _imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.imageView);
            _waypointTypeImageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.waypointTypeImageView);
            _labelTextView = itemView.FindViewById<TextView>(Resource.Id.labelTextView);

            _imageView.LoadingPlaceholderImagePath = "res:logbook_placeholder.png";
            _imageView.ErrorPlaceholderImagePath = "res:logbook_placeholder.png";
            // Takes the view's width at construction time, before layout, so this value may be
            // zero.
            _imageView.DownsampleWidth = _imageView.Width;
            
            // Bindings run only once the holder receives its item view model as data context.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TripPhotoViewHolder, TripPhotoItemViewModel>();
                set.Bind(this).For(v => v.ImagePath).To(vm => vm.ImagePath);
                set.Bind(this).For(v => v.ImageStream).To(vm => vm.ImageStream);
                set.Bind(_waypointTypeImageView).For(v => v.ImagePath).To(vm => vm.WaypointTypeImage);
                set.Bind(_labelTextView).To(vm => vm.Name);
                set.Apply();
            });
        }

        public override void OnViewRecycled()
        {
            base.OnViewRecycled();
            _waypointTypeImageView.ImagePath = null;
            _imageView.ImagePath = null;
        }

        public string ImagePath
        {
            get => _imageView.ImagePath;
            set
            {
                // Null is ignored, so a null path from the view model never blanks the photo; only
                // recycling clears it.
                if (value == null) return;
                _imageView.ImagePath = value;
            }
        }
        
        public Func<CancellationToken, Task<Stream>> ImageStream
        {
            get => _imageStream;
            set
            {
                if (value == null) return;
                _imageStream = value;
                // Each non-null factory starts a separate FFImageLoading load into the photo view,
                // downsampled to the view's width as it is at that moment.
                ImageService.Instance.LoadStream(value).DownSample(_imageView.Width).Into(_imageView);
            }
        }
    }
}
