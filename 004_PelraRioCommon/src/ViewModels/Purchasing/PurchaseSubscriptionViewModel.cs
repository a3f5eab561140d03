/*
 * Runs the subscription purchase screen. Prepare builds a single list item, wires it to the
 * screen's billing and purchase commands, and preselects the billing frequency from the bundle.
 * The purchase command only raises a confirmation interaction for the view. ConfirmPurchaseCommand
 * asks the user to confirm, then buys and verifies the product through IIapHelper and closes the
 * screen on success. Each failure is logged and shown as a message. RestorePurchasesCommand
 * restores purchases, refreshes subscription data and raises an acknowledge interaction whose
 * callback closes the screen. Both paths show progress while the store call runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Providers;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.Purchasing.ListItems;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.InAppBilling;

namespace PelraRio.Common.ViewModels.Purchasing
{
    /// <summary>
    /// Screen for buying the ZALDEVAN PRO subscription; Prepare must run before the commands are
    /// used, since it builds the only list item.
    /// </summary>
    public class PurchaseSubscriptionViewModel : ViewModelBase, IMvxViewModel<PurchaseSubscriptionBundle>
    {
        /// <summary>
        /// Resolved from the IoC container when the view model is constructed.
        /// </summary>
        readonly SubscriptionDataService _subscriptionDataService = Mvx.IoCProvider.Resolve<SubscriptionDataService>();

        /// <summary>
        /// Last chosen billing frequency; it is copied into the list item whenever it changes.
        /// </summary>
        SubscriptionBillingFrequency _selectedBillingFrequency;

        /// <summary>
        /// Raised with no payload when a purchase is requested; the view subscribes to it.
        /// </summary>
        readonly MvxInteraction
            _interactionConfirmPurchase = new MvxInteraction();
        public IMvxInteraction InteractionConfirmPurchase => _interactionConfirmPurchase;

        /// <summary>
        /// Carries the title, message and close callback for a successful restore.
        /// </summary>
        readonly MvxInteraction<AcknowledgeAction>
            _interactionAcknowledgePurchaseSucceeded = new MvxInteraction<AcknowledgeAction>();
        public IMvxInteraction<AcknowledgeAction> InteractionAcknowledgePurchaseSucceeded => _interactionAcknowledgePurchaseSucceeded;

        public string HeaderText => "You are about to unlock powerful fishing data, mapping overlays and advanced waypoint tracking!";

        /// <summary>
        /// Empty until Prepare replaces it with a one-item collection.
        /// </summary>
        MvxObservableCollection<MapSubscriptionItemViewModel>
            _subscriptionItems = new MvxObservableCollection<MapSubscriptionItemViewModel>();

        public void Prepare(PurchaseSubscriptionBundle parameter) {
            _selectedBillingFrequency = parameter.BillingFrequency;

            MapSubscriptionItemViewModel zaldevanProVm = new MapSubscriptionItemViewModel(
                "ZALDEVAN PRO",
                "Enjoy all PRO maps, layers and features",
                ColorPalette.ZaldevanProColor,
                SelectBillingFrequencyCommand,
                PurchaseSelectedCommand);

            // Preselecting here lets the purchase command run at once. For example, a bundle with
            // Annually makes the item's BillingFrequency Annually, so the predicate below returns
            // true.
            zaldevanProVm.SetSelection(_selectedBillingFrequency);

            // Assigning through the property raises a change event, so bound lists pick up the new
            // collection.
            SubscriptionItems = new MvxObservableCollection<MapSubscriptionItemViewModel> { zaldevanProVm };
        }

        public MvxObservableCollection<MapSubscriptionItemViewModel> SubscriptionItems {
            get => _subscriptionItems;
            set => SetProperty(ref _subscriptionItems, value);
        }

        /// <summary>
        /// The getter builds a new command on every read. The instance that Prepare passes to the
        /// item is the one the item refreshes through RaiseCanExecuteChanged. The item argument is
        /// used only by the predicate.
        /// </summary>
        public IMvxCommand<MapSubscriptionItemViewModel> PurchaseSelectedCommand => new MvxCommand<MapSubscriptionItemViewModel>(item => {
            _interactionConfirmPurchase.Raise();
        }, item => item != null && item.BillingFrequency.HasValue); // only allow purchase command if BillingFrequency has been set

        public IMvxAsyncCommand ConfirmPurchaseCommand => new MvxAsyncCommand(async () => {
            bool userConfirmsPurchase = await ShowConfirmation(
                "Confirm Purchase",
                "Please confirm your purchase of ZALDEVAN PRO");

            // Returns before progress is shown, so there is nothing to hide.
            if (!userConfirmsPurchase)
                return;

            // Declared outside the try so that each catch block can include the product id in its
            // log.
            string productId = MapSubscription.ZaldevanPro.GetSubscriptionData().AnnualSubscriptionProductId;

            try {
                // Shown inside the try so the finally block hides it after success and after every
                // handled error.
                InvokeShowProgress();

                IIapHelper iapHelper = Mvx.IoCProvider.Resolve<IIapHelper>();

                InAppBillingPurchase purchase = await iapHelper.PurchaseSubscription(productId);
                bool verified = await iapHelper.VerifyPurchase(purchase, MapSubscription.ZaldevanPro);

                if (!verified)
                    throw new VerifyPurchaseException("Purchase verification failed", purchase);

                // The screen closes only after the purchase completes and is verified.
                await CloseAsync();
            }
            catch (InAppBillingPurchaseException iapEx) {
                // ignore user cancelled error
                if (iapEx.PurchaseError != PurchaseError.UserCancelled) {
                    LoggingService.LogException(
                        iapEx,
                        $"Error purchasing {productId}");

                    InvokeShowMessage(
                        "Purchase Error",
                        $"Something went wrong during the purchase process. You weren't charged.{Environment.NewLine}{Environment.NewLine}Please try again or contact ZALDEVAN support.");
                }
            }
            catch (VerifyPurchaseException verifyEx) {
                // Logs the transaction fields from the purchase attached to the exception.
                LoggingService.LogException(
                    verifyEx,
                    "Error verifying purchase",
                    new System.Collections.Generic.Dictionary<string, string> {
                        { "productId", productId },
                        { "transactionId", verifyEx.Purchase.Id},
                        { "token", verifyEx.Purchase.PurchaseToken },
                        { "purchaseState", verifyEx.Purchase.State.ToString() },
                        { "payload", verifyEx.Purchase.Payload },
                        { "dateUtc", verifyEx.Purchase.TransactionDateUtc.ToString() }
                    });

                InvokeShowMessage(
                    "Error Verifying Purchase",
                    $"Your purchase couldn't be verified.{Environment.NewLine}{Environment.NewLine}Please try again or contact ZALDEVAN support.");
            }
            catch (Exception ex) {
                // Catches anything the two more specific handlers above did not. Those handlers
                // must stay first because C# uses the first matching catch.
                LoggingService.LogException(
                        ex,
                        $"Error purchasing {productId}");

                InvokeShowMessage(
                    "Purchase Error",
                    $"Something went wrong during the purchase process. You weren't charged.{Environment.NewLine}{Environment.NewLine}Please try again or contact ZALDEVAN support.");
            }
            finally {
                InvokeHideProgress();
            }
        });

        public IMvxCommand<BillingFrequencySelectedCommandParameter>
            SelectBillingFrequencyCommand => new MvxCommand<BillingFrequencySelectedCommandParameter>((selectedSubscription) => {
                // Stores the choice and then pushes it into the single item through First, which
                // throws if Prepare has not filled the collection.
                _selectedBillingFrequency = selectedSubscription.BillingFrequency;
                SubscriptionItems.First().SetSelection(_selectedBillingFrequency);
            });

        public IMvxAsyncCommand RestorePurchasesCommand => new MvxAsyncCommand(async () => {
            try {
                // This command has no finally block, so each branch hides progress itself before
                // showing its message or acknowledgement.
                InvokeShowProgress("Restoring Purchases...");

                IIapHelper iapHelper = Mvx.IoCProvider.Resolve<IIapHelper>();
                bool restored = await iapHelper.RestorePurchases();

                if (restored) {
                    InvokeHideProgress();

                    _subscriptionDataService.GetSubscription();

                    // When the user acknowledges the message, the callback closes the purchase
                    // screen.
                    AcknowledgeAction ackAction = new AcknowledgeAction(
                        "Purchases Restored",
                        "You should now have access to any active subscriptions.",
                        async () => await CloseAsync());

                    _interactionAcknowledgePurchaseSucceeded.Raise(ackAction);
                }
                else {
                    InvokeHideProgress();
                    InvokeShowMessage(
                            "No Purchases Found",
                            "We couldn't find any valid purchases.");
                }
            }
            catch (Exception ex) {
                LoggingService.LogException(ex, "Error restoring purchases");

                // Hidden here as well because an exception can skip the hide call in either branch
                // above.
                InvokeHideProgress();
                InvokeShowMessage(
                        "Please Try Again",
                        "Something went wrong while restoring your purchases.");
            }
        });

        protected override async Task CloseAsync() { await base.CloseAsync(); }
    }
}
