using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.LocalStorage.Repository.Gear;
using MvvmCross;

namespace PelraRio.Common.Services.Data.Gear
{
    using Gear = PelraRio.Domain.Gear;

    public class BrandDataService
    {
        /// <summary>
        /// Both repositories are resolved from the MvvmCross IoC container when an instance is
        /// built, so they must be registered before the first BrandDataService is created.
        /// </summary>
        protected readonly BrandRepository _brandRepository = Mvx.IoCProvider.Resolve<BrandRepository>();
        protected readonly GearFamilyRepository _gearFamilyRepository = Mvx.IoCProvider.Resolve<GearFamilyRepository>();

        public BrandDataService()
        {
        }

        public ServiceResult<Gear.Brand[]> GetAllForGearCategory(long gearCategoryId)
        {
            var domains = _brandRepository.GetAllForGearCategory(gearCategoryId);
            if (domains.Failure)
            {
                return ServiceResult<Gear.Brand[]>.IsFailure(domains);
            }

            return ServiceResult<Gear.Brand[]>.IsSuccess(domains.Payload.Select(c => c.ToDomain()).ToArray());
        }

        public ServiceResult<Gear.Brand> GetVesselManufacturerByTypeAndName(VesselType type, string name)
        {
            // Candidates are only brands with good vessel gear, and repository order settles ties:
            // for the name "Acme Pro 12", a brand "Ac" listed before "Acme" is the one returned.
            var brands = GetAllForGearType(GearType.Vessel);
            if (brands.Failure)
            {
                return ServiceResult<Gear.Brand>.IsFailure(brands.FailureMessage);
            }

            // Picks the first brand whose name occurs inside the given name, ignoring case. No
            // match, or a null name, yields a failure result.
            Gear.Brand match = name == null ? null : brands.Payload.FirstOrDefault(m => name.Contains(m.Name, System.StringComparison.OrdinalIgnoreCase));
            if (match == null)
            {
                return ServiceResult<Gear.Brand>.IsFailure("No brand matches the given name.");
            }

            return ServiceResult<Gear.Brand>.IsSuccess(match);
        }

        public ServiceResult<Gear.Brand> GetByName(string name)
        {
            var b = _brandRepository.GetBrandForName(name);
            if (b.Failure)
            {
                return ServiceResult<Gear.Brand>.IsFailure(b);
            }

            return ServiceResult<Gear.Brand>.IsSuccess(b.Payload.ToDomain());
        }

        public ServiceResult<Gear.Brand[]> GetAllWithGoodProductsForTypes(params GearType[] types)
        {
            List<Gear.Brand> domains = new List<Gear.Brand>();
            // Brands are appended type by type in argument order with no de-duplication, so a
            // brand with good gear in two of the types appears twice. The first failing type ends
            // the loop and drops what was gathered; no types gives an empty successful array.
            foreach (GearType type in types)
            {
                var brands = GetAllForGearType(type);
                if (brands.Failure)
                {
                    return ServiceResult<Gear.Brand[]>.IsFailure(brands.FailureMessage);
                }

                domains.AddRange(brands.Payload);
            }

            return ServiceResult<Gear.Brand[]>.IsSuccess(domains.ToArray());
        }

        public ServiceResult<Gear.Brand[]> GetAllWithGoodProducts()
        {
            var domains = _brandRepository.GetAllWithGoodGear();
            if (domains.Failure)
            {
                return ServiceResult<Gear.Brand[]>.IsFailure(domains);
            }

            Gear.Brand[] ret = domains.Payload.Select(b => b.ToDomain()).ToArray();
            return ServiceResult<Gear.Brand[]>.IsSuccess(ret);
        }

        public ServiceResult<Gear.Brand[]> GetAllForGearType(GearType gearType)
        {
            // The repository is asked only for brands with good gear of this type, so brands
            // without such gear are not returned.
            ServiceResult<LocalStorage.Models.Gear.Brand[]> domains = _brandRepository.GetAllWithGoodGearForType(gearType);
            if (domains.Failure)
            {
                return ServiceResult<Gear.Brand[]>.IsFailure(domains);
            }

            return ServiceResult<Gear.Brand[]>.IsSuccess(domains.Payload.Select(m => m.ToDomain()).ToArray());
        }

        public ServiceResult<Gear.Brand> Get(int id)
        {
            ServiceResult<LocalStorage.Models.Gear.Brand> brand = _brandRepository.Get(id);
            if (brand.Failure)
            {
                // Only the failure message is carried over here, whereas several other methods
                // hand the whole repository result to IsFailure.
                return ServiceResult<Gear.Brand>.IsFailure(brand.FailureMessage);
            }

            return ServiceResult<Gear.Brand>.IsSuccess(brand.Payload.ToDomain());
        }
    }
}
