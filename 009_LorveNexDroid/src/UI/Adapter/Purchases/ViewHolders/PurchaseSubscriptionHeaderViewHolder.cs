/*
 * Shows the purchase list's header text, which the adapter passes in as a bare string data
 * context.
 */
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Purchasing;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Java.Lang;

namespace LorveNex.Droid.UI.Adapter.Purchases.ViewHolders
{
    public class PurchaseSubscriptionHeaderViewHolder : MvxRecyclerViewHolder
    {
        private readonly TextView _textView;

        public PurchaseSubscriptionHeaderViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _textView = itemView.FindViewById<TextView>(Resource.Id.headerTextView);

            this.DelayBind(() =>
            {
                // Assigned directly instead of bound: the text is whatever string the data context
                // holds when the deferred action runs, and a non-string context yields null text.
                _textView.Text = BindingContext.DataContext as string;
            });
        }
    }
}
