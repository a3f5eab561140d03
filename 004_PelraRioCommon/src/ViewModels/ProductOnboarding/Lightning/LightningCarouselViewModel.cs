/*
 * Builds the brand's kayak onboarding carousel and decides what Next does. If
 * BrandOnboardingData.SenderType is ProductOnboardingNavigationFacade or SettingsViewModel, three
 * pages end in an add-your-kayak prompt. Next then finds the kayak manufacturer and opens
 * AddKayakViewModel for a result, continuing only when at least one gear item is returned. Any
 * other sender gets two pages, and Next uses the base navigation unchanged. SetupPageItems and
 * NavigateToNextPage test the sender in the same way and must stay in step.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Navigation.Facades;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.ViewModels.Gear.Vessels.Kayaks;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using PelraRio.Common.ViewModels.Settings;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using Color = System.Drawing.Color;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Lightning
{
    public class LightningCarouselViewModel : BaseCarouselViewModel
    {
        public override Color NextCommandTextColor => Color.White;

        public LightningCarouselViewModel(BrandDataService brandDataService) : base(brandDataService)
        {
        }

        public override Task Initialize()
        {
            // Fills CarouselItems, then hands back the base initialization task as is.
            SetupPageItems();

            return base.Initialize();
        }

        private void SetupPageItems()
        {
            // Exact type comparison on the two entry points; any other sender type, or a null one,
            // selects the shorter variant.
            if (BrandOnboardingData.SenderType == typeof(ProductOnboardingNavigationFacade) || BrandOnboardingData.SenderType == typeof(SettingsViewModel))
            {
                // Three pages; the last one promises that Next opens the kayak form, which
                // NavigateToNextPage does only for these senders.
                CarouselItems.ReplaceWith(new[] {
                    new CarouselItemViewModel("Hey there, Lightning Kayak owner!",
                        "Welcome to ZALDEVAN, your personal automated logbook that captures insights to help you become a <b>better angler</b>."),
                    new CarouselItemViewModel("Record, Relive and Improve",
                        "ZALDEVAN allows you to record and analyze your time in the water with the ability to drop waypoints, log catches and gear and see real time weather and water conditions.",
                        imageName: "vibe_onboarding_waypoints"),
                    new CarouselItemViewModel("Log Your Lightning Kayak — Get Rewarded",
                        "Help us learn and improve our products by entering your kayak into your gear. Hit next to add your kayak to your gear and claim your reward!",
                        imageName: "lightning_product_image")});
            }
            else
            {
                // Two pages for a kayak that is already logged; Next from here does no lookup.
                CarouselItems.ReplaceWith(new[] {
                    new CarouselItemViewModel("Hey there, Lightning Kayak owner!",
                        "Lightning & Zaldevan have teamed up to make your fishing adventures <b>the best</b> they possibly can be."),
                    new CarouselItemViewModel("You've logged your Lightning Kayak", "Hit next to claim your reward!",
                        imageName: "lightning_product_image")});
            }
        }

        protected override async Task NavigateToNextPage()
        {
            // Other senders continue the flow directly, with no overlay or gear screen.
            if (!(BrandOnboardingData.SenderType == typeof(ProductOnboardingNavigationFacade)
                || BrandOnboardingData.SenderType == typeof(SettingsViewModel)))
            {
                await base.NavigateToNextPage();

                return;
            }

            try
            {
                // The overlay covers the sync and the lookup only and is hidden before the add
                // screen or error dialog appears.
                InvokeShowProgress("Loading Kayak Data");
                await GearSyncStatusHelper.EnsureAllGearSynced();
                // Looks up the manufacturer restricted to the Kayak vessel type; the call is not
                // awaited, so Success and Payload are read straight away.
                var manufacturerRequest = _brandDataService.GetVesselManufacturerByTypeAndName(VesselType.Kayak, "Lightning Kayaks");

                InvokeHideProgress();

                if (manufacturerRequest.Success)
                {
                    // Awaits AddKayakViewModel, given the manufacturer Brand, and receives a
                    // sequence of UserGear.
                    var kayakResult = await this.ShowViewModelForResult<AddKayakViewModel,
                        Brand, System.Collections.Generic.IEnumerable<UserGear>>(manufacturerRequest.Payload);

                    await Task.Delay(100); // Give model time to close completely otherwise gear item syncing breaks

                    // Null and empty results both close this view model; at least one item moves
                    // on to the next onboarding page.
                    if (kayakResult != null && kayakResult.Any())
                        await base.NavigateToNextPage();
                    else
                        await CloseAsync();
                }
                else
                {
                    // The lookup reported failure; the overlay was already hidden above, so only
                    // the dialog is raised.
                    HandleGearLoadingError();
                }
            }
            catch (System.OperationCanceledException)
            {
                // No message on cancellation - Intentional
                InvokeHideProgress();
            }
            catch (System.Exception e)
            {
                // If the sync or lookup threw, the overlay may still be showing, so it is hidden
                // first, then the exception is logged and the error dialog follows.
                InvokeHideProgress();
                LoggingService.LogException(e);
                HandleGearLoadingError();
            }
        }

        /// <summary>
        /// One-button error dialog whose acknowledgement closes this view model, so a failed load
        /// ends the onboarding.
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
