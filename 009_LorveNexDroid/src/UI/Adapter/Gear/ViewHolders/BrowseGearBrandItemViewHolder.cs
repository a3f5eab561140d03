/*
 * Shows one Brand's Name in a text view, binding straight to the domain Brand object.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Domain.Gear;

namespace LorveNex.Droid.UI.Adapter.Gear.ViewHolders
{
    /// <summary>
    /// One brand of the browse list, shown by name.
    /// </summary>
    public class BrowseGearBrandItemViewHolder : MvxRecyclerViewHolder
    {
        public BrowseGearBrandItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var nameTextView = itemView.FindViewById<TextView>(Resource.Id.browse_gear_brand_item_name_textview);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<BrowseGearBrandItemViewHolder, Brand>();
                // With no For clause, the binding uses the TextView's default target, its text.
                // The lookup above runs once, and only the binding changes when the holder is
                // reused.
                set.Bind(nameTextView).To(vm => vm.Name);
                set.Apply();
            });
        }
    }
}
