/*
 * Shows one attribute row of a gear item by binding two text views to an AttributeItemViewModel's
 * LabelText and ValueText. Both views are found once, and the bindings are applied when the holder
 * first gets a DataContext.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.ListItems;

namespace LorveNex.Droid.UI.Adapter.Gear.ViewHolders
{
    /// <summary>
    /// One attribute of a gear item: its label and value.
    /// </summary>
    public class GearAttributeItemViewHolder : MvxRecyclerViewHolder
    {
        public GearAttributeItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var labelTextView = itemView.FindViewById<TextView>(Resource.Id.attribute_item_label_textview);
            var valueTextView = itemView.FindViewById<TextView>(Resource.Id.attribute_item_value_textview);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<GearAttributeItemViewHolder, AttributeItemViewModel>();
                // Both bindings have no For clause, so each targets its TextView's default text
                // property. A reused holder simply shows the new view model's strings.
                set.Bind(labelTextView).To(vm => vm.LabelText);
                set.Bind(valueTextView).To(vm => vm.ValueText);
                set.Apply();
            });
        }
    }
}
