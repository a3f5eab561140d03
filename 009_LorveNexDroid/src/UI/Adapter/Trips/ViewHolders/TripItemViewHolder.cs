/*
 * Binds one detected trip row to a TripItemViewModel. The cached image view loads from ImagePath,
 * and the name and subtitle text views take Name and Subtitle. Views are looked up once in the
 * constructor, and the bindings are applied when a DataContext first arrives.
 */
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.AnglrVision;

namespace LorveNex.Droid.UI.Adapter.Trips.ViewHolders
{
    /// <summary>
    /// One detected trip: its photo, name and subtitle.
    /// </summary>
    public class TripItemViewHolder : MvxRecyclerViewHolder
    {
        public TripItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.trip_item_imageview);
            var nameTextView = itemView.FindViewById<TextView>(Resource.Id.trip_item_name_textview);
            var subtitleTextView = itemView.FindViewById<TextView>(Resource.Id.trip_item_subtitle_textview);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TripItemViewHolder, TripItemViewModel>();
                // The image binding sets only a path; MvxCachedImageView does its own loading and
                // caching from it.
                set.Bind(imageView).For(v => v.ImagePath).To(vm => vm.ImagePath);
                set.Bind(nameTextView).To(vm => vm.Name);
                set.Bind(subtitleTextView).To(vm => vm.Subtitle);
                set.Apply();
            });
        }
    }
}
