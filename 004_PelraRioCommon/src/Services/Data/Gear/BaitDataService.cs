/*
 * Loads the gear family records stored under one category and fetches the bait gear type, then
 * maps each record to a domain bait. If either fetch fails, its failure is returned and nothing is
 * mapped.
 */
using JalvoTro.Shared.Enums;

using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models.Gear;

using System.Linq;

namespace PelraRio.Common.Services.Data.Gear
{
    public class BaitDataService : GearFamilyDataService
    {
        public ServiceResult<Bait[]> GetBaitsForCategory(Domain.Gear.GearCategory category)
        {
            var gearFamFetch = _gearFamilyRepository.GetAllForCategory(category.Id);
            if (gearFamFetch.Failure)
                return ServiceResult<Bait[]>.IsFailure(gearFamFetch);

            var gearTypeRequest = GetGearType((int)JalvoTro.Shared.Enums.GearType.Bait);
            if (gearTypeRequest.Failure)
                return ServiceResult<Bait[]>.IsFailure(gearTypeRequest);

            return ServiceResult<Bait[]>.IsSuccess(gearFamFetch.Payload.Select(b => b.ToDomainBait(gearTypeRequest.Payload, category.SafeYield())).ToArray());
        }
    }
}
