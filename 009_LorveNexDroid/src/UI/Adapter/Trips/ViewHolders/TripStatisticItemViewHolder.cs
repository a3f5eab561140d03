/*
 * Shows one trip statistic in a recycler row as a value and a description, binding two text views
 * to a DataCell's number label and description label.
 */
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Profile.Stats;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using AndroidX.RecyclerView.Widget;

namespace LorveNex.Droid.UI.Adapter.Trips.ViewHolders
{
    public class TripStatisticItemViewHolder : MvxRecyclerViewHolder
    {
        private TextView _valueTextView;
        private TextView _descriptionTextView;

        public TripStatisticItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _valueTextView = itemView.FindViewById<TextView>(Resource.Id.valueTextView);
            _descriptionTextView = itemView.FindViewById<TextView>(Resource.Id.descriptionTextView);
            
            // The DataCell is not known when the holder is created, so the bindings wait until it
            // is set as the data context.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TripStatisticItemViewHolder, DataCell>();
                set.Bind(_descriptionTextView).To(vm => vm.DescriptionLabel);
                set.Bind(_valueTextView).To(vm => vm.DataNumberLabel);
                set.Apply();
            });
        }
    }
}
