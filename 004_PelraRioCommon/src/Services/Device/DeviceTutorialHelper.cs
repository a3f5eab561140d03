/*
 * Shows at most one onboarding tutorial per call when Flic buttons connect. The tutorial is chosen
 * by the first button whose connected device type matches, and some types are re-fetched from the
 * API by MAC address. Only one call runs at a time, and a call arriving while another runs returns
 * without showing anything. The Bullseye-family tutorials are shown once, tracked by a local
 * setting per tutorial. The virtual rod tutorial isn't tracked by a setting and shows whenever a
 * virtual rod button without user gear is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using ApiModels = JalvoTro.Shared;

namespace PelraRio.Common.Services.Device
{
    public static class DeviceTutorialHelper
    {
        /// <summary>
        /// A single permit, so at most one tutorial check is in progress at once.
        /// </summary>
        private static readonly System.Threading.SemaphoreSlim _onboardingSemaphore = new System.Threading.SemaphoreSlim(1, 1);

        public static async Task ShowDeviceTutorialIfNeeded(IEnumerable<ServiceDefinition.Devices.IDevice> devicesConnected, Type sender)
        {
            // Waits at most one millisecond. If another call holds the permit, this call gives up
            // instead of queueing, and it returns before the try so it never releases a permit it
            // didn't take.
            var gotIt = await _onboardingSemaphore.WaitAsync(1);
            if (!gotIt)
            {
                return;
            }

            try
            {
                // A null device list yields null and returns early. The filter is lazy, so it is
                // evaluated once by Any and again by the loop.
                var flicDevices = devicesConnected?.Where(d => d.DeviceType == ServiceDefinition.Devices.DeviceType.Flic1 ||
                                                               d.DeviceType == ServiceDefinition.Devices.DeviceType.Flic2);
                if (flicDevices == null || !flicDevices.Any())
                {
                    return;
                }

                var apiService = MvvmCross.Mvx.IoCProvider.Resolve<Api.ApiService>();
                foreach (var button in flicDevices)
                {
                    var deviceType = button.ConnectedDeviceType;
                    // Buttons reporting Bullseye or BullseyePro with no user gear have their type
                    // re-fetched by MAC address. If the request fails, the reported type is kept.
                    if ((deviceType == ApiModels.ConnectedDeviceTypeEnum.Bullseye ||
                         deviceType == ApiModels.ConnectedDeviceTypeEnum.BullseyePro) &&
                        button.UserGear == null)
                    {
                        var deviceTypeRequest = await apiService.GetDeviceType(button.MacAddress);
                        if (deviceTypeRequest.Success)
                        {
                            deviceType = deviceTypeRequest.Payload;
                        }
                    }

                    // Each matching branch awaits its tutorial and returns, so later buttons are
                    // not examined. A button matching no branch is skipped.
                    if (deviceType == ApiModels.ConnectedDeviceTypeEnum.VirtualRod && button.UserGear == null)
                    {
                        var dataForFlow = new Dictionary<string, object>() { ["Device"] = button };
                        await ShowTutorial<Models.Domain.ThemedExperiences.VirtualRodThemedExperienceData>(sender, dataForFlow);
                        return;
                    }

                    if (deviceType == ApiModels.ConnectedDeviceTypeEnum.RalvitorBullseye)
                    {
                        await ShowTutorial<Models.Domain.ThemedExperiences.RalvitorBullseyeThemedExperienceData>("App.HasSeenRalvitorBullseyeTutorial", sender);
                        return;
                    }

                    if (deviceType == ApiModels.ConnectedDeviceTypeEnum.Bullseye)
                    {
                        await ShowTutorial<Models.Domain.ThemedExperiences.ZaldevanBullseyeThemedExperienceData>("App.HasSeenBullseyeTutorial", sender);
                        return;
                    }

                    if (deviceType == ApiModels.ConnectedDeviceTypeEnum.BullseyePro)
                    {
                        await ShowTutorial<Models.Domain.ThemedExperiences.BullseyeProThemedExperienceData>("App.HasSeenBullseyeProTutorial", sender);
                        return;
                    }
                }
            }
            finally
            {
                _onboardingSemaphore.Release();
            }
        }

        /// <summary>
        /// Shows the tutorial only when the setting read succeeds and its payload is null or parses
        /// as false. For example, null or "False" shows it, "True" skips it, and an unparseable
        /// value or a failed read also skips it. The setting is saved as true only after the
        /// navigation task completes.
        /// </summary>
        private static async Task ShowTutorial<T>(string tutorialKey, Type sender) where T : Models.Domain.ThemedExperiences.ThemedExperienceData, new()
        {
            var localDataService = MvvmCross.Mvx.IoCProvider.Resolve<LocalStorage.LocalDataService>();
            var hasSeenTutorialRequest = localDataService.GetSetting(tutorialKey);
            if (hasSeenTutorialRequest.Success && (bool.TryParse(hasSeenTutorialRequest.Payload, out var hasSeenTutorial) || hasSeenTutorialRequest.Payload == null))
            {
                if (!hasSeenTutorial || hasSeenTutorialRequest.Payload == null)
                {
                    await ShowTutorial<T>(sender);
                    localDataService.SaveSetting(tutorialKey, bool.TrueString);
                }
            }
        }

        /// <summary>
        /// A new onboarding adapter is constructed on each call, and navigation always starts with
        /// the ItemConnected source.
        /// </summary>
        private static Task ShowTutorial<T>(Type sender, Dictionary<string, object> dataForFlow = null) where T : Models.Domain.ThemedExperiences.ThemedExperienceData, new()
        {
            var presentationAdapter = MvvmCross.Mvx.IoCProvider.IoCConstruct<Adapters.BrandedOnboardingNavigationAdapter>();
            return presentationAdapter.StartOnboardingNavigation<T>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemConnected, sender, dataForFlow);
        }
    }
}
