/*
 * Assembles Combo domain objects, each pairing a combo gear item with the line, reel and rod it
 * refers to. GetCombosForRods asks the gear family repository which families hold combos for the
 * given rod items, reloads those families as domain objects, and runs GetAllForGearFamily on each.
 * GetAllForGearFamily loads the family's gear items, reads the line, reel and rod gear item ids
 * stored in each item's properties, and fetches each part from its own data service. Trouble with
 * a single family or part is logged and skipped; only failures of the first lookups, or thrown
 * exceptions, give a failure result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MoreLinq;
using PelraRio.LocalStorage.Repository.Gear;
using PelraRio.LocalStorage.Models.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    using Gear = PelraRio.Domain.Gear;

    public class ComboDataExtensions
    {
        public ComboDataExtensions()
        {
        }
    }

    public class ComboDataService
    {
        /// <summary>
        /// All collaborators are resolved from the MvvmCross IoC container as the instance is
        /// built, so each must be registered before this service is constructed.
        /// </summary>
        private readonly GearItemDataService _gearItemDataService = Mvx.IoCProvider.Resolve<GearItemDataService>();
        private readonly LineDataService _lineDataService = Mvx.IoCProvider.Resolve<LineDataService>();
        private readonly ReelDataService _reelDataService = Mvx.IoCProvider.Resolve<ReelDataService>();
        private readonly RodDataService _rodDataService = Mvx.IoCProvider.Resolve<RodDataService>();
        private readonly GearFamilyRepository _gearFamilyRepository = Mvx.IoCProvider.Resolve<GearFamilyRepository>();
        private readonly GearFamilyDataService _gearFamilyDataService = Mvx.IoCProvider.Resolve<GearFamilyDataService>();
        private readonly BrandRepository _brandRepository = Mvx.IoCProvider.Resolve<BrandRepository>();

        public ComboDataService()
        {
        }

        public ServiceResult<List<Gear.Combo>> GetCombosForRods(IEnumerable<int> rodGearItemIds)
        {
            try
            {
                var gearFamiliesResult = _gearFamilyRepository.GetCombosForRods(rodGearItemIds);
                if (gearFamiliesResult.Failure)
                {
                    return ServiceResult<List<Gear.Combo>>.IsFailure(gearFamiliesResult);
                }

                // If the repository returns the same family more than once, for instance once per
                // rod, the set keeps a single id so that family's combos are not listed twice.
                var gearFamilyIds = new HashSet<int>(gearFamiliesResult.Payload.Select(df => df.Id));
                var dataGearFamiliesResult = _gearFamilyDataService.GetByIds(gearFamilyIds);
                if (dataGearFamiliesResult.Failure)
                {
                    return ServiceResult<List<Gear.Combo>>.IsFailure(dataGearFamiliesResult);
                }

                Gear.GearFamily[] gearFamilies = dataGearFamiliesResult.Payload;
                // Concat only chains the per-family lists lazily; ToList at the end gathers them
                // into one list in family order.
                var result = Enumerable.Empty<Gear.Combo>();
                foreach (var gearFamily in gearFamilies)
                {
                    var comboResult = GetAllForGearFamily(gearFamily);
                    if (comboResult.Failure)
                    {
                        // A failing family is logged and left out, so the overall result can still
                        // be a success with fewer combos, or none at all.
                        LoggingService.LogException(new ComboDataServiceException($"GetAllForGearFamily failed: {comboResult.FailureMessage}"));
                        continue;
                    }

                    result = result.Concat(comboResult.Payload);
                }

                return ServiceResult<List<Gear.Combo>>.IsSuccess(result.ToList());
            }
            catch (Exception e)
            {
                // Any exception, from the lookups or from the final ToList, is logged and reported
                // as a failure carrying only the exception message.
                LoggingService.LogException(new ComboDataServiceException("GetAllVirtualCombos failed", e), "GetAllVirtualCombos failed");
                return ServiceResult<List<Gear.Combo>>.IsFailure(e.Message);
            }
        }

        public ServiceResult<List<Gear.Combo>> GetAllForGearFamily(Gear.GearFamily gearFamily)
        {
            try
            {
                var getGearResult = _gearItemDataService.GetAllForGearFamily(gearFamily);
                if (getGearResult.Failure)
                {
                    return ServiceResult<List<Gear.Combo>>.IsFailure(getGearResult);
                }

                List<Gear.GearItem> gearItems = getGearResult.Payload;
                List<Gear.Combo> combos = new List<Gear.Combo>();
                foreach (var gearItem in gearItems)
                {
                    // Each part starts as null and stays null unless its property parses and
                    // loads, so a Combo can be built with any of line, reel or rod missing.
                    Gear.SpecificLine line = null; Gear.SpecificReel reel = null; Gear.SpecificRod rod = null;
                    foreach (var property in gearItem.Properties)
                    {
                        switch (property.Key)
                        {
                            case "Combo.LineGearItemId":
                                // Inside this switch, continue moves on to the next property of
                                // the same gear item, not the next gear item, and the part keeps
                                // whatever value it already had.
                                if (!int.TryParse(property.Value, out int lineGearItemId)) {
                                    LoggingService.LogException(new ComboDataServiceException($"Couldn't parse LineGearItemId for gearItem {gearItem.Id}"));
                                    continue;
                                }
                                var lineResult = _lineDataService.GetSpecificLine(lineGearItemId);
                                if (lineResult.Failure)
                                {
                                    LoggingService.LogException(new ComboDataServiceException($"GetLine failed: {lineResult.FailureMessage}"));
                                    continue;
                                }
                                // If the same key appears more than once, the last property that
                                // parses and loads wins.
                                line = lineResult.Payload;
                                break;

                            case "Combo.ReelGearItemId":
                                if (!int.TryParse(property.Value, out int reelGearItemId))
                                {
                                    LoggingService.LogException(new ComboDataServiceException($"Couldn't parse ReelGearItemId for gearItem {gearItem.Id}"));
                                    continue;
                                }
                                var reelResult = _reelDataService.GetSpecificReel(reelGearItemId);
                                if (reelResult.Failure)
                                {
                                    LoggingService.LogException(new ComboDataServiceException($"GetReel failed: {reelResult.FailureMessage}"));
                                    continue;
                                }
                                reel = reelResult.Payload;
                                break;

                            case "Combo.RodGearItemId":
                                if (!int.TryParse(property.Value, out int rodGearItemId))
                                {
                                    LoggingService.LogException(new ComboDataServiceException($"Couldn't parse RodGearItemId for gearItem {gearItem.Id}"));
                                    continue;
                                }
                                var rodResult = _rodDataService.GetSpecificRod(rodGearItemId);
                                if (rodResult.Failure)
                                {
                                    LoggingService.LogException(new ComboDataServiceException($"GetRod failed: {rodResult.FailureMessage}"));
                                    continue;
                                }
                                rod = rodResult.Payload;
                                break;

                            default:
                                break;
                        }
                    }

                    // The combo is added whatever happened to its parts, so one combo is returned
                    // for every gear item in the family.
                    combos.Add(new Gear.Combo(gearItem, line, reel, rod));
                }

                return ServiceResult<List<Gear.Combo>>.IsSuccess(combos);
            }
            catch (Exception e)
            {
                LoggingService.LogException(new ComboDataServiceException("GetAllForGearFamily failed", e), "GetAllForGearFamily failed");
                return ServiceResult<List<Gear.Combo>>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// Wraps messages for LoggingService; in this class it is only constructed to be logged,
        /// never thrown.
        /// </summary>
        class ComboDataServiceException : Exception
        {
            public ComboDataServiceException(string message) : base(message) { }
            public ComboDataServiceException(string message, Exception innerException) : base(message, innerException) { }
        }
    }
}
