/*
 * Represents one subscription option in a purchase list. The parent screen supplies the label
 * text, colour and two commands, and the product data comes from the subscription attribute.
 * BillingFrequency holds the user's chosen billing option, where null means none is chosen.
 * SetSelection and ClearSelectedBillingOption change that value and then ask the purchase command
 * to re-check whether it can run. Its predicate, supplied by the parent, reads this item's
 * BillingFrequency.
 */
using PelraRio.Common.Attributes;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Products;
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Drawing;
using System.Windows.Input;

namespace PelraRio.Common.ViewModels.Purchasing.ListItems
{
    public class MapSubscriptionItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Resolved from the IoC container on every read.
        /// </summary>
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        /// <summary>
        /// Backing field for BillingFrequency; null means no billing option is selected.
        /// </summary>
        SubscriptionBillingFrequency? _billingFrequency;

        public Color Color { get; private set; }
        public string HeaderText { get; private set; }
        public string Description { get; private set; }
        public string ButtonText { get; private set; }
        public SubscriptionPricingModel PricingModel { get; private set; }
        public string MonthlySubscriptionProductId { get; private set; }
        public string AnnualSubscriptionProductId { get; private set; }

        public ICommand SubscriptionSelectedCommand { get; private set; }
        public ICommand SubscriptionPurchaseCommand { get; private set; }

        public MapSubscriptionItemViewModel(string name, string description, Color color, ICommand subscriptionSelectedCommand, ICommand subscriptionPurchaseCommand) {
            HeaderText = name;
            Description = description;
            // Fixed text that does not depend on the name argument.
            ButtonText = $"Subscribe to ZALDEVAN PRO";

            // Product data always comes from ZALDEVAN PRO, whatever name and description are
            // passed in.
            SubscriptionAttribute subscription = MapSubscription.ZaldevanPro.GetSubscriptionData();

            PricingModel = subscription.PricingModel;
            AnnualSubscriptionProductId = subscription.AnnualSubscriptionProductId;
            MonthlySubscriptionProductId = subscription.MonthlySubscriptionProductId;

            Color = color;
            SubscriptionSelectedCommand = subscriptionSelectedCommand;
            SubscriptionPurchaseCommand = subscriptionPurchaseCommand;
        }

        public SubscriptionBillingFrequency? BillingFrequency {
            get => _billingFrequency;
            set => SetProperty(ref _billingFrequency, value);
        }

        public void ClearSelectedBillingOption() {
            // The value is set before the command is notified, so the predicate sees null and
            // disables the purchase. The purchase command passed to the constructor must be an
            // IMvxCommand, because the cast result is used without a check.
            BillingFrequency = null;
            (SubscriptionPurchaseCommand as IMvxCommand).RaiseCanExecuteChanged();
        }

        public void SetSelection(SubscriptionBillingFrequency billing) {
            // For example, Annually makes BillingFrequency.HasValue true, so the refreshed
            // purchase command can execute for this item.
            BillingFrequency = billing;
            (SubscriptionPurchaseCommand as IMvxCommand).RaiseCanExecuteChanged();
        }
    }
}
