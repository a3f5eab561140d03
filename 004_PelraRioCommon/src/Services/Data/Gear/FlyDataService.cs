using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Extensions;
using PelraRio.LocalStorage.Models.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    using Gear = PelraRio.Domain.Gear;

    public static class FlyDataExtensions
    {
        public static Gear.Fly ToDomainFly(this LocalStorage.Models.Gear.GearFamily flyGearFamily, Gear.GearType domainGearType, IEnumerable<Gear.GearCategory> flyCategories)
        {
            if (flyGearFamily == null)
            {
                return null;
            }

            Gear.Fly domain = new Gear.Fly();

            Gear.GearCategory flyCategory = null;
            if (flyGearFamily.GearCategoryId.HasValue)
            {
                // First throws InvalidOperationException when no supplied category has the
                // family's GearCategoryId, so callers must pass a sequence that contains it; a
                // family without a category id skips this lookup.
                flyCategory = flyCategories.First(b => b.Id == flyGearFamily.GearCategoryId);
            }
            GearFamilyExtensions.CopyCommonFields(flyGearFamily, domain, null, domainGearType, flyCategory);

            return domain;
        }
    }

    public class FlyDataService : GearFamilyDataService
    {
        public ServiceResult<Gear.Fly> GetFlyForCategory(Gear.GearCategory category)
        {
            // category must not be null, since its Id is read before any check.
            ServiceResult<LocalStorage.Models.Gear.GearFamily> gearFamily = _gearFamilyRepository.GetSingleForCategory(category.Id);
            if (gearFamily.Failure)
            {
                return ServiceResult<Gear.Fly>.IsFailure(gearFamily.FailureMessage);
            }

            var gearTypeResult = GetGearType((int)JalvoTro.Shared.Enums.GearType.Fly);
            if (gearTypeResult.Failure)
            {
                return ServiceResult<Gear.Fly>.IsFailure(gearTypeResult);
            }

            Gear.Fly fly = gearFamily.Payload.ToDomainFly(gearTypeResult.Payload, category.SafeYield());

            return ServiceResult<Gear.Fly>.IsSuccess(fly);
        }
    }
}
