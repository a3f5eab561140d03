/*
 * Converts a stored gear family into a domain Vessel and copies the shared gear fields onto it.
 * The brand is either picked out of a supplied list by BrandId or passed in already resolved.
 */
using System.Collections.Generic;
using System.Linq;
using VesselType = JalvoTro.Shared.Enums.VesselType;
using PelraRio.Domain.Gear;
using GearFamily = PelraRio.LocalStorage.Models.Gear.GearFamily;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class VesselDataExtensions
    {
        public static Vessel ToDomainVessel(this GearFamily data, GearType domainGearType,  IEnumerable<Brand> brands)
        {
            Brand? b = null;
            if (data.BrandId.HasValue)
            {
                // First throws if no brand in the list has the family's BrandId, so callers must
                // pass a list that contains it.
                b = brands.First(m => m.Id == data.BrandId);
            }

            return ToDomainVessel(data, b, domainGearType);
        }

        public static Vessel? ToDomainVessel(this GearFamily data, Brand? domainBrand, GearType domainGearType)
        {
            if (data is null)
            {
                return null;
            }

            // Type is set to Kayak here, before the shared fields are copied.
            Vessel toVessel = new Vessel
            {
                Type = VesselType.Kayak
            };
            data.CopyCommonFields(toVessel, domainBrand, domainGearType);
            return toVessel;
        }
    }
}
