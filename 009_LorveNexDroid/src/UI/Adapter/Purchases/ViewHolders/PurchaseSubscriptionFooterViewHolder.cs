/*
 * Wires the purchase footer's links and purchase button to commands on the screen-level purchase
 * view model. The footer row receives that view model as its data context. The buttons need no
 * state of their own; each tap is forwarded to the bound command.
 */
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Purchasing;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace LorveNex.Droid.UI.Adapter.Purchases.ViewHolders
{
    public class PurchaseSubscriptionFooterViewHolder : MvxRecyclerViewHolder
    {
        private readonly TextView _restoreSubscriptionsTextView;
        private readonly TextView _termsOfServiceTextView;
        private readonly TextView _privacyPolicyTextView;
        private readonly Button _confirmPurchaseButton;

        public PurchaseSubscriptionFooterViewHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView, bindingContext)
        {
            _restoreSubscriptionsTextView = itemView.FindViewById<TextView>(Resource.Id.restoreSubscriptionsTextView);
            _termsOfServiceTextView = itemView.FindViewById<TextView>(Resource.Id.termsOfServiceTextView);
            _privacyPolicyTextView = itemView.FindViewById<TextView>(Resource.Id.privacyPolicyTextView);
            _confirmPurchaseButton = itemView.FindViewById<Button>(Resource.Id.subscriptionButton);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<PurchaseSubscriptionFooterViewHolder, PurchaseSubscriptionViewModel>();

                // "Click" binds a tap on the plain text view to the command, since a TextView has
                // no default command target.
                set.Bind(_termsOfServiceTextView).For("Click").To(vm => vm.ShowTermsOfService);
                set.Bind(_privacyPolicyTextView).For("Click").To(vm => vm.ShowTermsOfService);
                set.Bind(_restoreSubscriptionsTextView).For("Click").To(vm => vm.RestorePurchasesCommand);
                // With no target named, the button's default command binding handles the tap.
                set.Bind(_confirmPurchaseButton).To(vm => vm.ConfirmPurchaseCommand);
                // Follows the view model's palette color, converted by "NativeColor" into an
                // Android color, so a palette change recolors the button.
                set.Bind(_confirmPurchaseButton).For("BackgroundColor").To(vm => vm.ColorPalette.PrimaryButtonPalette.BackgroundColor).WithConversion("NativeColor");

                set.Apply();
            });
        }
    }
}
