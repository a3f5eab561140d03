/*
 * Converts a stored gear family record into a domain bait. Its category is resolved from a list
 * the caller supplies, and field copying is left to a shared helper; a null record gives null.
 */
using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models.Gear;

using System.Linq;
using GearFamily = PelraRio.LocalStorage.Models.Gear.GearFamily;
using GearType = PelraRio.Domain.Gear.GearType;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class BaitDataExtensions
    {
        public static Bait ToDomainBait(this GearFamily dataBait, GearType domainGearType, System.Collections.Generic.IEnumerable<Domain.Gear.GearCategory> baitCategories)
        {
            if (dataBait is null) return null;

            var domainBait = new Bait();

            Domain.Gear.GearCategory category = null;
            if(dataBait.GearCategoryId.HasValue)
            {
                // Single throws when no category or more than one has this id, so the supplied
                // list must hold the record's category exactly once. A record with no category id
                // skips the lookup and keeps a null category.
                category = baitCategories.Single(g => g.Id == dataBait.GearCategoryId.Value);
            }

            dataBait.CopyCommonFields(domainBait, null, domainGearType, category);

            return domainBait;
        }
    }
}
