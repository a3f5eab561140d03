/*
 * Sets up the browse list's header as a nested list of featured brands. The constructor builds the
 * grid layout, the adapter and the snap helper once. The delayed bindings then point the adapter's
 * items and tap command at the BrowseGearViewModel that is the header's DataContext. Each nested
 * row is a FeaturedBrandItemViewHolder that binds only an image path.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.Gear.Browse;

namespace LorveNex.Droid.UI.Adapter.Gear.ViewHolders
{
    /// <summary>
    /// The browse list's header: the featured brands in a two-row strip that scrolls sideways and
    /// snaps a block at a time. Tapping a brand runs FeaturedBrandSelectedCommand.
    /// </summary>
    public class BrowseGearHeaderViewHolder : MvxRecyclerViewHolder
    {
        public BrowseGearHeaderViewHolder(View itemView, IMvxAndroidBindingContext bindingContext, Context context) : base(itemView, bindingContext)
        {
            var recyclerView = itemView.FindViewById<MvxRecyclerView>(Resource.Id.browse_gear_header_featured_brands_recyclerview);
            // Span count 2 with horizontal orientation gives two rows, filled column by column as
            // the strip scrolls sideways.
            recyclerView.SetLayoutManager(new GridLayoutManager(context, 2, GridLayoutManager.Horizontal, false));
            // The factory makes every nested row a FeaturedBrandItemViewHolder and passes on the
            // binding context it is given.
            var adapter = new FeaturedBrandsRecyclerAdapter(bindingContext, (v, c) => new FeaturedBrandItemViewHolder(v, c));
            recyclerView.Adapter = adapter;
            new FeaturedBrandSnapHelper(1).AttachToRecyclerView(recyclerView);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<BrowseGearHeaderViewHolder, BrowseGearViewModel>();
                // Bound on the adapter object itself, so the nested list follows the view model's
                // FeaturedManufacturers collection and its tap command.
                set.Bind(adapter).For(v => v.ItemsSource).To(vm => vm.FeaturedManufacturers);
                set.Bind(adapter).For(v => v.ItemClick).To(vm => vm.FeaturedBrandSelectedCommand);
                set.Apply();
            });
        }

        /// <summary>
        /// One featured brand, shown by its image.
        /// </summary>
        class FeaturedBrandItemViewHolder : MvxRecyclerViewHolder
        {
            public FeaturedBrandItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
            {
                var imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.featured_brand_imageview);

                this.DelayBind(() =>
                {
                    var set = this.CreateBindingSet<FeaturedBrandItemViewHolder, FeaturedBrandItemViewModel>();
                    set.Bind(imageView).For(v => v.ImagePath).To(vm => vm.ImagePath);
                    set.Apply();
                });
            }
        }
    }
}
