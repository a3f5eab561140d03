/*
 * Builds the carousel for the brand's product owners and decides where Next leads. When sent from
 * ProductOnboardingNavigationFacade or SettingsViewModel, it shows three pages ending in an
 * add-gear prompt. Next then looks up the brand by name and opens the add-gear flow for a new Rod
 * of that brand. It continues only if the flow hands back at least one non-null item. From any
 * other sender, it shows two pages and Next defers to the base navigation. SetupPageItems and
 * NavigateToNextPage repeat the same sender test, so both must change together.
 */
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Adapters;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Navigation.Facades;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.ViewModels.Settings;
using PelraRio.Domain.Gear;
using MvvmCross;
using Color = System.Drawing.Color;

namespace PelraRio.Common.ViewModels.ProductOnboarding.FenveTro
{
    public class TfCarouselViewModel : BaseCarouselViewModel
    {
        public override Color NextCommandTextColor => Color.White;

        public TfCarouselViewModel(BrandDataService brandDataService) : base(brandDataService)
        {
        }

        public override Task Initialize()
        {
            // Pages are filled before the base initialization task is returned.
            SetupPageItems();

            return base.Initialize();
        }

        private void SetupPageItems()
        {
            // Exact type match on the two entry points; any other sender type, a null one
            // included, gets the two-page variant.
            if (BrandOnboardingData.SenderType == typeof(ProductOnboardingNavigationFacade) || BrandOnboardingData.SenderType == typeof(SettingsViewModel))
            {
                // Three pages; the last one tells the user that Next opens the add-gear flow,
                // matching what NavigateToNextPage does for these senders.
                CarouselItems.ReplaceWith(new[] {
                    new CarouselItemViewModel("Hey there, 13 Fishing product owner!",
                        "Welcome to ZALDEVAN, your personal automated logbook that captures insights to help you become a <b>better angler</b>."),
                    new CarouselItemViewModel("Record, Relive and Improve",
                        "ZALDEVAN allows you to record and analyze your time in the water with the ability to drop waypoints, log catches and gear and see real time weather and water conditions.",
                        imageName: "vibe_onboarding_waypoints"),
                    new CarouselItemViewModel("Log Your 13 Fishing product — Get Rewarded",
                        "Help us learn and improve our products by entering your gear. Hit next to add your gear and claim your reward!",
                        imageName: "thirteen_product_image")});
            }
            else
            {
                // Two pages for senders where the product is already logged; Next skips the gear
                // step.
                CarouselItems.ReplaceWith(new[] {
                    new CarouselItemViewModel("Hey there, 13 Fishing product owner!",
                        "13 Fishing & Zaldevan have teamed up to make your fishing adventures <b>the best</b> they possibly can be."),
                    new CarouselItemViewModel("You've logged your 13 Fishing product", "Hit next to claim your reward!",
                        imageName: "thirteen_product_image")});
            }
        }

        protected override async Task NavigateToNextPage()
        {
            // Other senders go straight on, without the overlay or the gear lookup.
            if (!(BrandOnboardingData.SenderType == typeof(ProductOnboardingNavigationFacade) || BrandOnboardingData.SenderType == typeof(SettingsViewModel)))
            {
                await base.NavigateToNextPage();

                return;
            }

            try
            {
                // The overlay spans the sync, the lookup and the adapter resolution, and is hidden
                // before the add-gear flow or the error dialog appears.
                InvokeShowProgress("Loading Data");
                await GearSyncStatusHelper.EnsureAllGearSynced();
                // Unlike the kayak carousels, this looks the brand up by name alone, with no
                // vessel type.
                var manufacturerRequest = _brandDataService.GetByName("13 Fishing");
                // Resolved from the MvvmCross container on each pass through this path, not
                // injected; because this sits inside the try, a resolution failure is logged and
                // reported like any other load error.
                var addGearNav = Mvx.IoCProvider.Resolve<AddGearNavigationAdapter>();
                InvokeHideProgress();

                if (manufacturerRequest.Success)
                {
                    // Seed item that carries only the looked-up Brand; it is passed, together with
                    // this view model's runtime type, to AddGear<Rod>.
                    var newRod = new Rod()
                    {
                        Brand = manufacturerRequest.Payload
                    };

                    var kayakResult = await addGearNav.AddGear<Rod>(this.GetType(), newRod);

                    await Task.Delay(100); // Give model time to close completely otherwise gear item syncing breaks

                    // Only non-null entries count: for example, a result of [null] closes, while
                    // [null, rod] continues; a null result also closes.
                    if (kayakResult != null && kayakResult.Any(i => i != null))
                        await base.NavigateToNextPage();
                    else
                        await CloseAsync();
                }
                else
                {
                    // The lookup reported failure; the overlay is already hidden, so only the
                    // error dialog remains.
                    HandleGearLoadingError();
                }
            }
            catch (System.OperationCanceledException)
            {
                // Cancellation clears the overlay and leaves the user on the carousel with no
                // dialog.
                InvokeHideProgress();
                // Nothing else to do - Intentional
            }
            catch (System.Exception e)
            {
                // The overlay may still be up if the sync, lookup or resolution threw, so it is
                // hidden before the exception is logged and the error dialog is raised.
                InvokeHideProgress();
                LoggingService.LogException(e);
                HandleGearLoadingError();
            }
        }

        /// <summary>
        /// One-button error dialog whose acknowledgement closes this view model, ending the
        /// onboarding after a failed load.
        /// </summary>
        private void HandleGearLoadingError()
        {
            _acknowledgeInteraction.Raise(
                new AcknowledgeAction("Error",
                    "There was an unexpected problem initializing data. Please try again later.",
                    () => CloseAsync()));
        }
    }
}
