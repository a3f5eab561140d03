/*
 * Builds the kayak onboarding carousel for this brand and decides where Next leads. A sender of
 * ProductOnboardingNavigationFacade or SettingsViewModel gets three pages ending in an
 * add-your-kayak prompt. Next then looks up the kayak manufacturer and awaits AddKayakViewModel,
 * continuing only if at least one gear item is returned. Any other sender sees two pages, and Next
 * goes straight to the base navigation. The sender test appears in both SetupPageItems and
 * NavigateToNextPage, so the two must change together.
 */
using PelraRio.Common.ViewModels.Gear.Vessels.Kayaks;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Navigation.Facades;
using PelraRio.Common.ViewModels.Settings;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using Color = System.Drawing.Color;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VibeKayak
{
    public class VibeKayakCarouselViewModel : BaseCarouselViewModel
    {
        public override Color NextCommandTextColor => Color.Black;

        public VibeKayakCarouselViewModel(PelraRio.Common.Services.Data.Gear.BrandDataService brandDataService) : base(brandDataService)
        {
        }
        public override Task Initialize()
        {
            // Pages are populated before the base initialization task is returned.
            SetupPageItems();

            return base.Initialize();
        }

        private void SetupPageItems()
        {
            // Exact type match on the two entry points; every other sender type, a null one
            // included, gets the two-page variant.
            if (BrandOnboardingData.SenderType == typeof(ProductOnboardingNavigationFacade) || BrandOnboardingData.SenderType == typeof(SettingsViewModel))
            {
                // Three pages ending in the add-your-kayak prompt, whose text matches the gear
                // step NavigateToNextPage runs for these senders.
                CarouselItems.ReplaceWith(new[] {
                    new CarouselItemViewModel("Hey there, Vibe Kayak owner!",
                        "Welcome to ZALDEVAN, your personal automated logbook that captures insights to help you become a <b>better angler</b>."),
                    new CarouselItemViewModel("Record, Relive and Improve",
                        "ZALDEVAN allows you to record and analyze your time in the water with the ability to drop waypoints, log catches and gear and see real time weather and water conditions.",
                        imageName: "vibe_onboarding_waypoints"),
                    new CarouselItemViewModel("Log Your Vibe Kayak — Get Rewarded",
                        "Help us learn and improve our products by entering your kayak into your gear. Hit next to add your kayak to your gear and claim your reward!",
                        imageName: "vibe_product_img")});
            }
            else
            {
                // Two pages for a kayak that is already logged; Next skips the lookup.
                CarouselItems.ReplaceWith(new[] {
                    new CarouselItemViewModel("Hey there, Vibe Kayak owner!",
                        "Vibe & Zaldevan have teamed up to make your fishing adventures <b>the best</b> they possibly can be."),
                    new CarouselItemViewModel("You've logged your Vibe Kayak", "Hit next to claim your reward!",
                        imageName: "vibe_product_img")});
            }
        }

        protected override async Task NavigateToNextPage()
        {
            // Other senders go straight on with the base navigation.
            if (!(BrandOnboardingData.SenderType == typeof(ProductOnboardingNavigationFacade)
                || BrandOnboardingData.SenderType == typeof(SettingsViewModel)))
            {
                await base.NavigateToNextPage();

                return;
            }

            try
            {
                // The overlay spans the sync and the manufacturer lookup and is hidden before the
                // add screen or error dialog opens.
                InvokeShowProgress("Loading Kayak Data");
                await GearSyncStatusHelper.EnsureAllGearSynced();
                // Looks up the manufacturer limited to the Kayak vessel type; the result is read
                // synchronously.
                var manufacturerRequest = _brandDataService.GetVesselManufacturerByTypeAndName(VesselType.Kayak, "Vibe");

                InvokeHideProgress();

                if (manufacturerRequest.Success)
                {
                    // Awaits AddKayakViewModel with the manufacturer Brand as its parameter, which
                    // yields a sequence of UserGear.
                    var kayakResult = await this.ShowViewModelForResult<AddKayakViewModel,
                        Brand, System.Collections.Generic.IEnumerable<UserGear>>(manufacturerRequest.Payload);

                    await Task.Delay(100); // Give model time to close completely otherwise gear item syncing breaks

                    // Both a null and an empty sequence close this view model; one or more items
                    // continues the onboarding.
                    if (kayakResult != null && kayakResult.Any())
                        await base.NavigateToNextPage();
                    else
                        await CloseAsync();
                }
                else
                {
                    // The lookup reported failure; with the overlay already hidden, only the error
                    // dialog is shown.
                    HandleGearLoadingError();
                }
            }
            catch (System.OperationCanceledException)
            {
                // Intentional - only the progress overlay is hidden
                InvokeHideProgress();
            }
            catch (System.Exception e)
            {
                // The overlay is cleared first in case the sync or lookup threw while it was
                // shown, then the exception is logged and the error dialog raised.
                InvokeHideProgress();
                LoggingService.LogException(e);
                HandleGearLoadingError();
            }
        }

        /// <summary>
        /// One-button error dialog that closes this view model on acknowledgement, ending the
        /// onboarding after a failed load.
        /// </summary>
        private void HandleGearLoadingError()
        {
            _acknowledgeInteraction.Raise(
                new AcknowledgeAction("Error",
                    "There was an unexpected problem initializing Kayak data. Please try again later.",
                    () => CloseAsync()));
        }
    }
}
