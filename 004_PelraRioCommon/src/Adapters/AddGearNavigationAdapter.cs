/*
 * Routes an "add gear" request to the matching MvvmCross add screen and, once the user comes back
 * with new gear, may start one branded onboarding flow. The integer-id entry point loads the gear
 * family and hands it to the generic overload. That overload sends connected virtual rods straight
 * to onboarding and otherwise maps the item's shared gear type onto the app's gear type enum. The
 * enum overload then navigates and collects the UserGear the screen returns. A non-empty result
 * runs a chain of brand checks, each resolving a brand id by name and counting the user's stored
 * items of that brand, and the first check that fires ends the chain. Every data service is
 * resolved from the MvvmCross IoC container at call time, not injected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Common.ViewModels.Gear.Vessels.Kayaks;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Navigation;

namespace PelraRio.Common.Adapters
{
    public class AddGearNavigationAdapter
    {
        /// <summary>
        /// Starts the themed onboarding flows, both for a connected virtual rod and for the brand
        /// checks after gear is added.
        /// </summary>
        private readonly BrandedOnboardingNavigationAdapter _brandedOnboardingNavigationAdapter;
        /// <summary>
        /// Opens the add screens and awaits the IEnumerable&lt;UserGear&gt; result each screen
        /// returns when it closes.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;

        public AddGearNavigationAdapter(IMvxNavigationService navigationService, BrandedOnboardingNavigationAdapter brandedOnboardingNavigationAdapter)
        {
            _navigationService = navigationService;
            _brandedOnboardingNavigationAdapter = brandedOnboardingNavigationAdapter;
        }

        /// <summary>
        /// If the lookup fails, gearFamily is null, and the generic overload turns that into an
        /// empty result with no navigation. Overload resolution binds the call below to
        /// AddGear&lt;T&gt; with T = GearFamily.
        /// </summary>
        public Task AddGear(int gearFamilyId, Type senderType)
        {
            var getGearFamilyRequest = Mvx.IoCProvider.Resolve<GearFamilyDataService>().Get(gearFamilyId);
            var gearFamily = getGearFamilyRequest.Success ? getGearFamilyRequest.Payload : null;
            return AddGear(senderType, gearFamily);
        }

        /// <summary>
        /// Returns the gear the user added, or an empty sequence when there is nothing to add or
        /// onboarding was shown in place of an add screen.
        /// </summary>
        public async Task<IEnumerable<UserGear>> AddGear<T>(Type senderType, T item)
            where T: GearFamily
        {
            if(item is null)
                return Array.Empty<UserGear>();

            switch(item)
            {
                // Only a Rod whose connected-device lookup succeeds and reports VirtualRod takes
                // this branch. A failed lookup or any other device type falls through to the
                // default branch and is added like ordinary gear.
                case Rod rod when (Mvx.IoCProvider.Resolve<RodDataService>().IsRodConnectedDevice(rod.Id) is {Success: true } isConnectedRodRequest) && (isConnectedRodRequest.Payload == ConnectedDeviceTypeEnum.VirtualRod):
                    await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.VirtualRodThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
                    return Array.Empty<UserGear>();

                default:
                    // Casts the numeric GearType.Id onto the shared enum. Each mapped case
                    // forwards to the enum overload, which picks the screen.
                    switch((JalvoTro.Shared.Enums.GearType)item.GearType.Id)
                    {
                        case JalvoTro.Shared.Enums.GearType.Lure:
                            return await AddGear(Models.Enums.GearType.Lures, senderType, item);
                        case JalvoTro.Shared.Enums.GearType.Vessel:
                            return await AddGear(Models.Enums.GearType.Kayak, senderType, item);
                        case JalvoTro.Shared.Enums.GearType.Rod:
                            // The enum overload switches on the runtime type of item. Rod, Reel
                            // and Line are wrapped in their own types here so that switch reaches
                            // the matching case; a plain GearFamily would fall to its default
                            // branch and return nothing.
                            return await AddGear(Models.Enums.GearType.RodCombos, senderType, new Rod(item));
                        case JalvoTro.Shared.Enums.GearType.Reel:
                            return await AddGear(Models.Enums.GearType.RodCombos, senderType, new Reel(item));
                        case JalvoTro.Shared.Enums.GearType.Line:
                            return await AddGear(Models.Enums.GearType.RodCombos, senderType, new Line(item));
                        default:
                            // Gear types with no case here, bait and fly among them, throw instead
                            // of returning empty. Callers reaching this path must expect the
                            // exception.
                            throw new NotImplementedException($"Can't figure out how to add gear with GearType.Name [{item.GearType.Name}] with GearType.ID [{item.GearType.Id}] in AddGearNavigationAdapter AddGear<T>(BrowsableGearType, Type, T)");
                    }
            }
        }

        /// <summary>
        /// With a null item, each screen gets a new empty domain object of its type, so the user
        /// starts from a blank form.
        /// </summary>
        public async Task<IEnumerable<UserGear>> AddGear(Models.Enums.GearType gearType, Type senderType, GearFamily item = null)
        {
            // VirtualRod has no case in the switch below, so after onboarding the default branch
            // yields an empty result and no brand checks run.
            if(gearType == Models.Enums.GearType.VirtualRod)
            {
                await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.VirtualRodThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
            }

            IEnumerable<UserGear> newGear;

            switch(gearType)
            {
                case Models.Enums.GearType.Lures:
                    newGear = await _navigationService.Navigate<AddLureViewModel, GearFamily, IEnumerable<UserGear>>(item ?? new Lure());
                    break;

                case Models.Enums.GearType.Baits:
                    newGear = await _navigationService.Navigate<AddBaitViewModel, GearFamily, IEnumerable<UserGear>>(item ?? new Bait());
                    break;

                case Models.Enums.GearType.Flies:
                    newGear = await _navigationService.Navigate<AddFlyViewModel, GearFamily, IEnumerable<UserGear>>(item ?? new Fly());
                    break;

                case Models.Enums.GearType.RodCombos:
                    // Matches on the runtime type of item. The null case covers entry without a
                    // product, which opens the combo screen with no parameter.
                    switch(item)
                    {
                        // Adding Rod to Rod Combo, pass through the Rod item
                        case Rod _:
                            newGear = await _navigationService.Navigate<AddRodComboViewModel, Rod, IEnumerable<UserGear>>(new Rod(item));
                            break;

                        // Adding Reel to Rod Combo, pass through the Reel item
                        case Reel _:
                            newGear = await _navigationService.Navigate<AddRodComboViewModel, Reel, IEnumerable<UserGear>>(new Reel(item));
                            break;

                        // Adding Line to Rod Combo, pass through the Line item
                        case Line _:
                            newGear = await _navigationService.Navigate<AddRodComboViewModel, Line, IEnumerable<UserGear>>(new Line(item));
                            break;

                        // Not adding a wholesale product to the Rod Combo, e.g. starting from the Rod Combo screen
                        case null:
                            newGear = await _navigationService.Navigate<AddRodComboViewModel, IEnumerable<UserGear>>();
                            break;

                        // Any other GearFamily subtype under RodCombos opens no screen and returns
                        // nothing.
                        default:
                            newGear = Array.Empty<UserGear>();
                            break;
                    }

                    break;

                case Models.Enums.GearType.Kayak:
                    newGear = await _navigationService.Navigate<AddKayakViewModel, GearFamily, IEnumerable<UserGear>>(item ?? new Vessel());
                    break;

                default:
                    newGear = Array.Empty<UserGear>();
                    break;
            }

            // The screen's result may be null, for example when it closes without a value. The "==
            // true" comparison treats null like an empty sequence and skips the brand checks.
            if (newGear?.Any() == true)
                await CheckAddedGearForOnboarding(newGear, senderType);

            // Callers always get a sequence, never null.
            return newGear ?? Enumerable.Empty<UserGear>();
        }

        private async Task CheckAddedGearForOnboarding(IEnumerable<UserGear> addedGear, Type senderType)
        {
            // Checks run in this order and stop at the first one that starts an onboarding, so
            // adding gear from several partner brands at once shows at most one themed flow; a
            // kayak brand match wins over 13 Fishing or Alrevia.
            var onboardingChecks = new Func<IEnumerable<UserGear>, Type, Task<bool>>[] { VibeOnboardingShown, LightningOnboardingShown, FenreNiaOnboardingShown, FenveTroOnboardingShown, AlreviaOnboardingShown };

            // Each check returns true only when it actually started an onboarding flow. A check
            // that finds nothing, or whose brand lookup fails, lets the loop go on to the next
            // one.
            foreach (var check in onboardingChecks)
                if (await check(addedGear, senderType))
                    return;
        }

        #region Gear specific Onboarding checks
        private async Task<bool> VibeOnboardingShown(IEnumerable<UserGear> forGearAdd, Type senderType)
        {
            // A -1 result means the brand lookup failed and was already logged, so the check gives
            // up without counting anything.
            var vibeKayakManufacturerServerId = GetIdForManufacturer("Vibe");

            if (vibeKayakManufacturerServerId == -1) return false;

            // FirstOrDefault returns null when no vessel's brand name contains the text, and "is
            // UserVessel" is then false. The match is a case-insensitive substring test, so any
            // brand name containing the text counts.
            if (forGearAdd.FirstOrDefault(g => g is UserVessel v && v.Vessel?.Brand?.Name?.Contains("Vibe", StringComparison.InvariantCultureIgnoreCase) == true) is UserVessel)
            {
                // user has a vibe kayak, show onboarding if first vibe kayak...
                var userVesselDataService = Mvx.IoCProvider.Resolve<UserVesselDataService>();

                var userHasVibeKayakRequest = userVesselDataService.CountForBrand(vibeKayakManufacturerServerId);

                // Only a count of 0 or 1 for this brand starts onboarding. For example, a count of
                // 2 skips it and returns false, and a failed count request also returns false.
                if (userHasVibeKayakRequest.Success && userHasVibeKayakRequest.Payload <= 1)
                {
                    await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.VibeThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
                    return true;
                }
            }

            return false;
        }

        private async Task<bool> LightningOnboardingShown(IEnumerable<UserGear> forGearAdd, Type senderType)
        {
            var lightningKayakManufacturerServerId = GetIdForManufacturer("Lightning Kayaks");

            if (lightningKayakManufacturerServerId == -1) return false;

            // Uses the same shape as the vessel check above with a different brand name. Matching
            // is again a case-insensitive substring test on the vessel's brand name.
            if (forGearAdd.FirstOrDefault(g => g is UserVessel v && v.Vessel?.Brand?.Name?.Contains("Lightning Kayaks", StringComparison.InvariantCultureIgnoreCase) == true) is UserVessel)
            {
                // user has a lightning kayak, show onboarding if first lightning kayak...
                var userVesselDataService = Mvx.IoCProvider.Resolve<UserVesselDataService>();

                var userHasLightningKayakRequest = userVesselDataService.CountForBrand(lightningKayakManufacturerServerId);

                // Same threshold as the vessel check above: 0 or 1 stored vessels of the brand
                // start onboarding, and 2 or more do not.
                if (userHasLightningKayakRequest.Success && userHasLightningKayakRequest.Payload <= 1)
                {
                    await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.LightningThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the brand's server id by exact brand name. On failure it logs an
        /// ApplicationException and returns -1, which every caller treats as "skip this check".
        /// </summary>
        private static long GetIdForManufacturer(string manufacturerName)
        {
            var brandDataService = Mvx.IoCProvider.Resolve<BrandDataService>();

            var brandRequest = brandDataService.GetByName(manufacturerName);
            if (brandRequest.Failure)
            {
                LoggingService.LogException(new ApplicationException($"Can't find manufacturer for {manufacturerName}"));
                return -1;
            }

            // Payload is read only after Failure has been checked, so it is not touched when the
            // request failed.
            var manufacturerServerId = brandRequest.Payload.Id;

            return manufacturerServerId;
        }

        private async Task<bool> FenreNiaOnboardingShown(IEnumerable<UserGear> forGearAdd, Type senderType)
        {
            var fenreNiaKayakManufacturerServerId = GetIdForManufacturer("FenreNia");

            if (fenreNiaKayakManufacturerServerId == -1) return false;

            // A third kayak-brand check, with the same substring match and the same threshold of
            // at most one stored item.
            if (forGearAdd.FirstOrDefault(g => g is UserVessel v && v.Vessel?.Brand?.Name?.Contains("FenreNia", StringComparison.InvariantCultureIgnoreCase) == true) is UserVessel)
            {
                // user has a FenreNia kayak, show onboarding if first FenreNia kayak...
                var userVesselDataService = Mvx.IoCProvider.Resolve<UserVesselDataService>();

                var userHasFenreNiaKayakRequest = userVesselDataService.CountForBrand(fenreNiaKayakManufacturerServerId);

                if (userHasFenreNiaKayakRequest.Success && userHasFenreNiaKayakRequest.Payload <= 1)
                {
                    await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.FenreNiaThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
                    return true;
                }
            }

            return false;
        }

        private async Task<bool> FenveTroOnboardingShown(IEnumerable<UserGear> currentUserGear, Type senderType)
        {
            var fenveTroManufacturerServerId = GetIdForManufacturer("13 Fishing");

            if (fenveTroManufacturerServerId == -1) return false;

            // Materialises the sequence once, so the several Any passes below do not enumerate a
            // lazy source again.
            currentUserGear = currentUserGear.ToList();

            // 13 FISHING REELS
            var userHasAnyBrandedReels = currentUserGear.Any(g => g is UserReel r && r.GearFamily?.Brand?.Name?.Contains("13 Fishing", StringComparison.InvariantCultureIgnoreCase) == true);
            // Also counts a rig whose reel carries the brand. The || short-circuits, so rigs are
            // scanned only when no standalone reel matched.
            userHasAnyBrandedReels = userHasAnyBrandedReels || currentUserGear.Any(g
                => g is UserRig r && r.UserReel?.GearFamily?.Brand?.Name?.Contains("13 Fishing", StringComparison.InvariantCultureIgnoreCase) == true);
            if (userHasAnyBrandedReels)
            {
                var userReelDataService = Mvx.IoCProvider.Resolve<UserReelDataService>();

                var userHasThirteenProduct = userReelDataService.CountForBrand(fenveTroManufacturerServerId);

                // Counts stored reels of the brand. If the count is 2 or more, the method still
                // goes on to the rod and lure sections. For example, with 3 reels and 1 rod of the
                // brand, the rod section starts the onboarding.
                if (userHasThirteenProduct.Success && userHasThirteenProduct.Payload <= 1)
                {
                    await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.ThirteenThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
                    return true;
                }
            }

            // 13 FISHING RODS
            var userHasAnyBrandedRods = currentUserGear.Any(g => g is UserRod r && r.Rod?.Brand?.Name?.Contains("13 Fishing", StringComparison.InvariantCultureIgnoreCase) == true);
            // Rigs are matched through their rod here, just as the reel section above matches them
            // through their reel.
            userHasAnyBrandedRods = userHasAnyBrandedRods || currentUserGear.Any(g => g is UserRig r && r.UserRod?.Rod?.Brand?.Name?.Contains("13 Fishing", StringComparison.InvariantCultureIgnoreCase) == true);
            if (userHasAnyBrandedRods)
            {
                var userRodDataService = Mvx.IoCProvider.Resolve<UserRodDataService>();

                var userHasThirteenProduct = userRodDataService.CountForBrand(fenveTroManufacturerServerId);

                if (userHasThirteenProduct.Success && userHasThirteenProduct.Payload <= 1)
                {
                    await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.ThirteenThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
                    return true;
                }
            }

            // 13 FISHING LURES
            var userHasAnyBrandedLures = currentUserGear.Any(g => g is UserLure l && l.Lure?.Brand?.Name?.Contains("13 Fishing", StringComparison.InvariantCultureIgnoreCase) == true);
            // Lures are matched only as UserLure; no rig path applies here.
            if (userHasAnyBrandedLures)
            {
                var userLureDataService = Mvx.IoCProvider.Resolve<UserLureDataService>();

                var userHasThirteenProduct = userLureDataService.CountForBrand(fenveTroManufacturerServerId);

                if (userHasThirteenProduct.Success && userHasThirteenProduct.Payload <= 1)
                {
                    await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.ThirteenThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
                    return true;
                }
            }

            return false;
        }

        private async Task<bool> AlreviaOnboardingShown(IEnumerable<UserGear> currentUserGear, Type senderType)
        {
            var manufacturerServerId = GetIdForManufacturer("Alrevia");

            if (manufacturerServerId == -1) return false;

            // Materialises the sequence once, as in the previous check, so the Any call works on a
            // stable list.
            currentUserGear = currentUserGear.ToList();

            // ALREVIA LURES
            var userHasAnyBrandedLures = currentUserGear.Any(g => g is UserLure l && l.Lure?.Brand?.Name?.Contains("Alrevia", StringComparison.InvariantCultureIgnoreCase) == true);
            if (userHasAnyBrandedLures)
            {
                var userLureDataService = Mvx.IoCProvider.Resolve<UserLureDataService>();

                var userHasProduct = userLureDataService.CountForBrand(manufacturerServerId);

                // Same rule as the other lure check: a stored count for this brand of 0 or 1
                // starts the flow and returns true.
                if (userHasProduct.Success && userHasProduct.Payload <= 1)
                {
                    await _brandedOnboardingNavigationAdapter.StartOnboardingNavigation<Models.Domain.ThemedExperiences.AlreviaThemedExperienceData>(Models.Domain.ThemedExperiences.ThemedExperienceNavigationSource.ItemAdded, senderType);
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
