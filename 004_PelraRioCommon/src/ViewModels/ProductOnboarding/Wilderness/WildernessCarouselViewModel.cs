/*
 * Drives a kayak onboarding carousel whose pages and next-step behaviour depend on which type
 * opened the flow, as read from BrandOnboardingData.SenderType. Initialize fills CarouselItems
 * before the base initialization runs. When the sender is ProductOnboardingNavigationFacade or
 * SettingsViewModel, the carousel shows three pages ending with an invitation to add the kayak. In
 * that case the next action syncs gear, looks up the kayak manufacturer and opens a modal
 * AddKayakViewModel for a result. Any other sender gets two pages and simply advances. A failed
 * lookup or an unexpected exception raises an acknowledge dialog that closes the view model.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Navigation.Facades;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.ViewModels.Gear.Vessels.Kayaks;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using PelraRio.Common.ViewModels.Settings;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using JalvoTro.Shared.Enums;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Linq;
using Color = System.Drawing.Color;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Wilderness
{
    public class WildernessCarouselViewModel : BaseCarouselViewModel
    {
        #region commands

        public override Color NextCommandTextColor => Color.Black;

        #endregion

        #region construction

        public WildernessCarouselViewModel(BrandDataService brandDataService) : base(brandDataService)
        {

        }

        #endregion

        #region lifecycle

        public override Task Initialize()
        {
            // Runs before base.Initialize, so the collection is already filled when the base
            // initialization runs.
            SetupPageItems();

            return base.Initialize();
        }

        #endregion

        #region private helpers

        private void SetupPageItems()
        {
            // Both sender types lead to the three-page variant; any other sender, including a null
            // SenderType, gets the two-page variant.
            if (BrandOnboardingData.SenderType == typeof(ProductOnboardingNavigationFacade) ||
                BrandOnboardingData.SenderType == typeof(SettingsViewModel))
            {
                // ReplaceWith swaps the whole list, so running setup again replaces the pages
                // instead of appending duplicates.
                CarouselItems.ReplaceWith(new[]
                {
                    new CarouselItemViewModel("Hey there, Tideline Kayak owner!", "Welcome to ZALDEVAN, your personal automated logbook that captures insights to help you become a <b>better angler</b>."),
                    new CarouselItemViewModel("Record, Relive and Improve", "ZALDEVAN allows you to record and analyze your time in the water with the ability to drop waypoints, log catches and gear and see real time weather and water conditions.", "vibe_onboarding_waypoints"),
                    new CarouselItemViewModel("Log Your Tideline Kayak — Get Rewarded", "Help us learn and improve our products by entering your kayak into your gear. Hit next to add your kayak to your gear and claim your reward!", "vibe_product_img")
                });
            }
            else
            {
                CarouselItems.ReplaceWith(new[]
                {
                     new CarouselItemViewModel("Hey there, Tideline Kayak owner!", "Tideline & Zaldevan have teamed up to make your fishing adventures <b>the best</b> they possibly can be."),
                     new CarouselItemViewModel("You've logged your Tideline Kayak", "Hit next to claim your reward!", "vibe_product_img")
                });
            }
        }

        protected override async Task NavigateToNextPage()
        {
            // This is the negation of the check in SetupPageItems, so the two-page variant, which
            // already says the kayak is logged, skips the add-kayak modal.
            if (BrandOnboardingData.SenderType != typeof(ProductOnboardingNavigationFacade) &&
                BrandOnboardingData.SenderType != typeof(SettingsViewModel))
            {
                await base.NavigateToNextPage();
                return;
            }

            try
            {
                InvokeShowProgress("Loading Kayak Data");
                // Gear sync finishes before the manufacturer lookup; a cancellation thrown here is
                // caught below and only hides the progress indicator.
                await GearSyncStatusHelper.EnsureAllGearSynced();
                var manufacturerRequest = _brandDataService.GetVesselManufacturerByTypeAndName(VesselType.Kayak, "Vibe");
                // Progress is hidden before the modal opens; the catch blocks hide it again when
                // an exception skipped this line.
                InvokeHideProgress();

                if (manufacturerRequest.Success)
                {
                    // show kayak view modal
                    var kayakResult = await ShowViewModelForResult<AddKayakViewModel, Brand, IEnumerable<UserGear>>(manufacturerRequest.Payload);
                    await Task.Delay(100);
                    // A null or empty result means no kayak was added, so the carousel closes
                    // instead of advancing.
                    if (kayakResult != null && kayakResult.Any())
                    {
                        await base.NavigateToNextPage();
                    }
                    else
                    {
                        await CloseAsync();
                    }

                }
                else
                {
                    HandleGearLoadingError();
                }
            }
            catch (OperationCanceledException)
            {
                InvokeHideProgress();
            }
            catch (Exception e)
            {
                InvokeHideProgress();
                // Unexpected failures are logged and then shown through the same dialog as a
                // failed lookup; cancellation is not logged.
                LoggingService.LogException(e);
                HandleGearLoadingError();
            }

        }

        private void HandleGearLoadingError()
        {
            // The dialog's acknowledge callback closes the view model, which ends the flow; the
            // close task is not awaited.
            _acknowledgeInteraction.Raise(new AcknowledgeAction("Error", "There was an unexpected problem initializing Kayak data. Please try again later.",
                () => CloseAsync()));
        }

        #endregion
    }
}
