using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public class VesselDataService :
        GearFamilyDataService,
        IBrowsableGearProductGearService<Vessel>
    {
        /// <summary>
        /// Gear type id passed to the repository filters and to GetGearType in the brand and search
        /// queries. Get uses the record's own GearTypeId instead.
        /// </summary>
        private const int VesselGearTypeId = 8;

        public ServiceResult<Vessel[]> GetAllGoodItemsForBrand(Brand brand)
        {
            ServiceResult<LocalStorage.Models.Gear.GearFamily[]> request =
                _gearFamilyRepository.GetAllGoodItemsForBrand(VesselGearTypeId, brand.Id);

            if (request.Failure)
            {
                return ServiceResult<Vessel[]>.IsFailure(request.FailureMessage);
            }

            LocalStorage.Models.Gear.GearFamily[] gearFamilies = request.Payload;
            // Brands for all families are fetched in one batched lookup. Every family returned
            // must have a BrandId, since reading Value on an empty nullable throws
            // InvalidOperationException.
            ServiceResult<LocalStorage.Models.Gear.Brand[]> manufacturersRequest = _brandRepository.Get(gearFamilies.Select(v =>
                v.BrandId.Value).ToArray());

            if (manufacturersRequest.Failure)
            {
                return ServiceResult<Vessel[]>.IsFailure(manufacturersRequest.FailureMessage);
            }

            ServiceResult<GearType> gearTypeRequest = GetGearType(VesselGearTypeId);

            if (gearTypeRequest.Failure)
            {
                return ServiceResult<Vessel[]>.IsFailure(gearTypeRequest);
            }

            // The brand list is converted to domain brands again for each family inside this
            // lambda. The sequence is lazy and only runs when ToArray is called below, after all
            // failure checks.
            IEnumerable<Vessel> models = request.Payload.Select(v => v.ToDomainVessel(gearTypeRequest.Payload, manufacturersRequest.Payload.Select(m => m.ToDomain())));

            return ServiceResult<Vessel[]>.IsSuccess(models.ToArray());
        }

        public ServiceResult<Vessel[]> GetVesselsForBrand(Brand? brand)
        {
            ServiceResult<LocalStorage.Models.Gear.GearFamily[]> gearFamiliesRequest = _gearFamilyRepository.GetAllItemsForBrand(VesselGearTypeId, brand?.Id);
            if (gearFamiliesRequest.Failure)
            {
                return ServiceResult<Vessel[]>.IsFailure(gearFamiliesRequest.FailureMessage);
            }
            
            ServiceResult<GearType> gearTypeRequest = GetGearType(VesselGearTypeId);

            if (gearTypeRequest.Failure)
            {
                return ServiceResult<Vessel[]>.IsFailure(gearTypeRequest);
            }

            return ServiceResult<Vessel[]>.IsSuccess(gearFamiliesRequest.Payload.Select(v => v.ToDomainVessel(gearTypeRequest.Payload, new[] { brand })).ToArray());
        }

        public ServiceResult<Vessel?> Get(int id)
        {
            ServiceResult<LocalStorage.Models.Gear.GearFamily> gearFamilyRequest = _gearFamilyRepository.Get(id);
            if (gearFamilyRequest.Failure)
            {
                return ServiceResult<Vessel?>.IsFailure(gearFamilyRequest.FailureMessage);
            }

            // A successful lookup that finds no record is reported as a failure, so callers get a
            // non-null Vessel whenever the result is a success.
            if (gearFamilyRequest.Payload is null)
            {
                return ServiceResult<Vessel>.IsFailure("no items found");
            }

            LocalStorage.Models.Gear.GearFamily gearFamily = gearFamilyRequest.Payload;
            
            Brand? brand = null;
            if (gearFamily.BrandId.HasValue)
            {
                ServiceResult<LocalStorage.Models.Gear.Brand> brandRequest = _brandRepository.Get(gearFamily.BrandId.Value);
                if (brandRequest.Failure)
                {
                    return ServiceResult<Vessel?>.IsFailure(brandRequest.FailureMessage);
                }
                brand = brandRequest.Payload.ToDomain();
            }

            ServiceResult<GearType> gearTypeRequest = GetGearType(gearFamily.GearTypeId);

            if (gearTypeRequest.Failure)
            {
                return ServiceResult<Vessel>.IsFailure(gearTypeRequest);
            }

            return ServiceResult<Vessel>.IsSuccess(gearFamily.ToDomainVessel(gearTypeRequest.Payload, new[] { brand }));
        }
        
        /// <summary>
        /// Gets all vessels for search.
        /// </summary>
        public ServiceResult<IEnumerable<SearchableProduct>> GetAllForSearch()
        {
            ServiceResult<IEnumerable<(long ProductId, string Name, string Brand)>> vesselsRequest = 
                _gearFamilyRepository.GetAllForSearch(VesselGearTypeId);
            if (vesselsRequest.Failure)
            {
                return ServiceResult<IEnumerable<SearchableProduct>>.IsFailure(vesselsRequest.FailureMessage);
            }

            // Select is lazy, so new SearchableProduct objects are created each time the caller
            // enumerates the result.
            return ServiceResult<IEnumerable<SearchableProduct>>.IsSuccess(vesselsRequest.Payload
                .Select(i => new SearchableProduct(i.ProductId, i.Name, i.Brand)));
        }
    }
}
