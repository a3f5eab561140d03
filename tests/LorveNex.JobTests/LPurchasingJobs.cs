using System.Threading.Tasks;
using MvvmCross;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.Purchasing;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>Area L (purchasing): the billing stand-in has no store, so it answers unpaid.</summary>
    public class PurchasingJobs : JobTestBase
    {
        /// <summary>A new angler on the premium upsell page, opened from the Gear tab.</summary>
        async Task<UpsellWebViewViewModel> Upsell()
        {
            await SignUpNewAngler("buyer");
            // Selects tab 0 and then tab 1 (the Gear tab), whose upsell command opens the premium
            // page.
            await Do("set BottomNavBar.SelectedTabIndex 0", "set BottomNavBar.SelectedTabIndex 1", "tap SubscriptionUpsellCommand");
            return Current<UpsellWebViewViewModel>();
        }

        [Fact]
        public async Task L1_PremiumUpsell()
        {
            var upsell = await Upsell();
            Assert.Equal("ZALDEVAN PRO", upsell.Title);

            await Do("tap ShowPurchaseSubscriptionCommand");

            var purchase = Current<PurchaseSubscriptionViewModel>();
            // Only an annual plan is offered.
            Assert.Equal(SubscriptionBillingFrequency.Annually, Assert.Single(purchase.SubscriptionItems).BillingFrequency);
            // Going on to the purchase screen replaces the upsell page and does not stack on top
            // of it.
            Assert.DoesNotContain(App.Visible, v => v.ViewModel is UpsellWebViewViewModel);
        }

        [Fact]
        public async Task L2_BuyASubscriptionAnsweredUnpaid()
        {
            await Upsell();
            await Do("tap ShowPurchaseSubscriptionCommand", "screen", "tap PurchaseSelectedCommand #1");

            var shown = await Do("tap ConfirmPurchaseCommand");
            Assert.Contains("Please confirm your purchase of ZALDEVAN PRO", shown);
            // Do returns what was shown. The variable is reused to check the messages after the
            // confirmation.
            shown = await Do("answer yes");

            Assert.Contains("You weren't charged", shown);
            // A purchase that was not charged leaves the angler on the purchase screen.
            Assert.NotNull(Current<PurchaseSubscriptionViewModel>());
            var subscriptions = Mvx.IoCProvider.Resolve<SubscriptionDataService>();
            var (level, _) = await subscriptions.GetSubscription();
            // The second tuple item is discarded; only the level is checked. It must stay None,
            // and ZaldevanPro must not count as purchased.
            Assert.Equal(MapSubscription.None, level);
            Assert.False(subscriptions.IsSubscriptionPurchased(MapSubscription.ZaldevanPro));
        }

        /// <summary>Harmless mistake: restoring purchases when there are none is answered with a message, and nothing unlocks.</summary>
        [Fact]
        public async Task L_RestoreWithNothingBought()
        {
            await Upsell();
            await Do("tap ShowPurchaseSubscriptionCommand");

            var shown = await Do("tap RestorePurchasesCommand");

            // Restoring with no purchases shows a message and unlocks nothing.
            Assert.Contains("We couldn't find any valid purchases.", shown);
            Assert.False(Mvx.IoCProvider.Resolve<SubscriptionDataService>().IsSubscriptionPurchased(MapSubscription.ZaldevanPro));
        }
    }
}
