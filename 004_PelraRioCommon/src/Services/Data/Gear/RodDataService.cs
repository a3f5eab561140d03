/*
 * Serves rod data built from gear family and gear item records: filtered lists, brand lookups,
 * search entries, single rods and specific rod items. ExpandRod turns one family record into a Rod
 * by resolving its brand, its category and the gear type stored on the record. ExpandSpecificRod
 * then adds one gear item and its properties. The list methods treat a rod that fails to expand in
 * different ways: GetAllForTypeAndBrand and GetAllGoodItemsForBrand drop it silently, while
 * GetVirtualRodsForBrandName fails the whole call. GetVirtualRodsForBrandName does, however, only
 * log and skip a failing specific item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public class RodDataService : GearFamilyDataService, IBrowsableGearProductGearService<Rod>
    {
        /// <summary>
        /// rodType is a gear category. A null brand or category forwards a null id to the
        /// repository.
        /// </summary>
        public ServiceResult<Rod[]> GetAllForTypeAndBrand(GearCategory rodType, Brand brand)
        {
            var gearFamilyRequest = _gearFamilyRepository.GetAllItemsForBrandAndCategory((long)JalvoTro.Shared.Enums.GearType.Rod, brand?.Id, rodType?.Id);
            if (gearFamilyRequest.Failure)
                return ServiceResult<Rod[]>.IsFailure(gearFamilyRequest);

            var gearFamily = gearFamilyRequest.Payload;

            // Failed expansions are filtered out rather than reported, so the call still succeeds
            // with a shorter result. For example, 5 families of which 1 has an unresolvable brand
            // give 4 rods.
            return ServiceResult<Rod[]>.IsSuccess(gearFamily.Select(r => ExpandRod(r)).Where(r => r.Success).Select(r => r.Payload).ToArray());
        }

        public ServiceResult<Rod[]> GetAllGoodItemsForBrand(Brand brand)
        {
            // brand must not be null here, because brand.Id is read directly.
            var rodsRequest = _gearFamilyRepository.GetAllGoodItemsForBrand((long)JalvoTro.Shared.Enums.GearType.Rod, brand.Id);
            if (rodsRequest.Failure)
                return ServiceResult<Rod[]>.IsFailure(rodsRequest);

            var rods = rodsRequest.Payload;

            // Failed expansions are dropped silently here too, the same way as in
            // GetAllForTypeAndBrand.
            return ServiceResult<Rod[]>.IsSuccess(rods.Select(r => ExpandRod(r)).Where(r => r.Success).Select(r => r.Payload).ToArray());
        }

        public ServiceResult<Brand[]> GetRodBrandsForCategory(GearCategory gearCategory)
        {
            // Brands of the families in the category, found with one batch lookup; families with
            // no brand id are skipped.
            var gearFamiliesRequest = _gearFamilyRepository.GetAllForCategory(gearCategory.Id);
            if (gearFamiliesRequest.Failure)
                return ServiceResult<Brand[]>.IsFailure(gearFamiliesRequest);

            var brandIds = gearFamiliesRequest.Payload.Where(r => r.BrandId.HasValue).Select(r => r.BrandId.Value);

            var brandsRequest = _brandRepository.GetAllByIds(brandIds);
            if (brandsRequest.Failure)
                return ServiceResult<Brand[]>.IsFailure(brandsRequest);

            return ServiceResult<Brand[]>.IsSuccess(brandsRequest.Payload.Select(m => m.ToDomain()).ToArray());
        }

        public ServiceResult<SpecificRod[]> GetVirtualRodsForBrandName(string brandName)
        {
            // The brand is resolved by name first; a failed name lookup ends the call before any
            // rod is read.
            var brandRequest = _brandRepository.GetBrandForName(brandName);
            if (brandRequest.Failure)
                return ServiceResult<SpecificRod[]>.IsFailure(brandRequest);

            var brand = brandRequest.Payload.ToDomain();

            var virtualRodsRequest = _gearFamilyRepository.GetVirtualRodsForBrand(brand.Id);
            if (virtualRodsRequest.Failure)
                return ServiceResult<SpecificRod[]>.IsFailure(virtualRodsRequest.FailureMessage);

            // Materialized once, so the loop below walks a fixed array.
            var rodDatas = virtualRodsRequest.Payload.ToArray();
            var specificRods = new List<SpecificRod>();

            foreach (var rodData in rodDatas)
            {
                // A family that cannot be expanded fails the entire call and discards the specific
                // rods already gathered.
                var rodRequest = ExpandRod(rodData);
                if (rodRequest.Failure)
                    return ServiceResult<SpecificRod[]>.IsFailure(rodRequest);

                var rod = rodRequest.Payload;

                // rod.Id is used as the family id for the item lookup.
                var gearItemsRequest = _gearItemRepository.GetAllForFamily(rod.Id);
                if (gearItemsRequest.Failure)
                    return ServiceResult<SpecificRod[]>.IsFailure(gearItemsRequest);

                foreach (var gearItem in gearItemsRequest.Payload)
                {
                    var specificRodRequest = ExpandSpecificRod(rod, gearItem);

                    // An item whose properties fail to load is logged through the private
                    // exception type and skipped, so the call still succeeds with the remaining
                    // items.
                    if (specificRodRequest.Failure)
                    {
                        LoggingService.LogException(new RodDataServiceException("ExpandSpecificRod failed: " + specificRodRequest.FailureMessage));
                    }
                    else
                        specificRods.Add(specificRodRequest.Payload);
                }
            }

            return ServiceResult<SpecificRod[]>.IsSuccess(specificRods.ToArray());
        }

        /// <summary>
        /// Takes a gear item id. It resolves the item, then its family, expands the family to a Rod
        /// and adds the item's properties, stopping at the first failure.
        /// </summary>
        public ServiceResult<SpecificRod> GetSpecificRod(int gearItemId)
        {
            var gearItemRequest = _gearItemRepository.Get(gearItemId);
            if (gearItemRequest.Failure)
                return ServiceResult<SpecificRod>.IsFailure(gearItemRequest);

            var gearItem = gearItemRequest.Payload;

            var gearFamilyRequest = _gearFamilyRepository.Get(gearItem.GearFamilyId);
            if (gearFamilyRequest.Failure)
                return ServiceResult<SpecificRod>.IsFailure(gearFamilyRequest);

            var gearFamily = gearFamilyRequest.Payload;

            var expandRodRequest = ExpandRod(gearFamily);
            if (expandRodRequest.Failure)
                return ServiceResult<SpecificRod>.IsFailure(expandRodRequest);

            var rod = expandRodRequest.Payload;

            return ExpandSpecificRod(rod, gearItem);
        }

        private ServiceResult<SpecificRod> ExpandSpecificRod(Rod rod, LocalStorage.Models.Gear.GearItem gearItem)
        {
            var gearItemPropertiesRequest = _gearItemPropertyRepository.GetPropertiesForGearItem(gearItem.Id);

            if (gearItemPropertiesRequest.Failure)
                return ServiceResult<SpecificRod>.IsFailure(gearItemPropertiesRequest);

            var gearItemProperties = gearItemPropertiesRequest.Payload;

            var specificRod = new SpecificRod(rod, gearItem.ToDomain(gearItemProperties));

            return ServiceResult<SpecificRod>.IsSuccess(specificRod);
        }

        /// <summary>
        /// Takes a gear family id, unlike GetSpecificRod, which takes a gear item id.
        /// </summary>
        public ServiceResult<Rod> Get(int rodId)
        {
            var gearFamilyRequest = _gearFamilyRepository.Get(rodId);
            if (gearFamilyRequest.Failure)
                return ServiceResult<Rod>.IsFailure(gearFamilyRequest.FailureMessage);

            var gearFamily = gearFamilyRequest.Payload;

            return ExpandRod(gearFamily);
        }

        /// <summary>
        /// Unlike the reel service, the gear type comes from the record's own GearTypeId, so the
        /// result carries whatever type the family holds.
        /// </summary>
        private ServiceResult<Rod> ExpandRod(LocalStorage.Models.Gear.GearFamily dataRod)
        {
            var brandRequest = GetBrand(dataRod.BrandId);
            if (brandRequest.Failure)
                return ServiceResult<Rod>.IsFailure(brandRequest);

            var gearCategoryRequest = GetGearCategory(dataRod.GearCategoryId);
            if (gearCategoryRequest.Failure)
                return ServiceResult<Rod>.IsFailure(gearCategoryRequest);

            var gearTypeRequest = GetGearType(dataRod.GearTypeId);
            if (gearTypeRequest.Failure)
                return ServiceResult<Rod>.IsFailure(gearTypeRequest);

            return ServiceResult<Rod>.IsSuccess(dataRod.ToDomainRod(gearCategoryRequest.Payload, gearTypeRequest.Payload, brandRequest.Payload));
        }

        /// <summary>
        /// Returns the family's ConnectedDeviceType as stored. A null value still counts as
        /// success, so callers must use Success, not the payload, to tell a null value from a
        /// failure.
        /// </summary>
        public ServiceResult<ConnectedDeviceTypeEnum?> IsRodConnectedDevice(int serverId)
        {
            var gearFamilyRequest = _gearFamilyRepository.Get(serverId);
            if (gearFamilyRequest.Failure)
                return ServiceResult<ConnectedDeviceTypeEnum?>.IsFailure(gearFamilyRequest);

            return ServiceResult<ConnectedDeviceTypeEnum?>.IsSuccess(gearFamilyRequest.Payload.ConnectedDeviceType);
        }

        public ServiceResult<IEnumerable<SearchableProduct>> GetAllForSearch()
        {
            var rodsRequest = _gearFamilyRepository.GetAllForSearch((long)JalvoTro.Shared.Enums.GearType.Rod);
            if (rodsRequest.Failure)
                return ServiceResult<IEnumerable<SearchableProduct>>.IsFailure(rodsRequest.FailureMessage);

            // The projection is not materialized, so it runs each time the caller enumerates the
            // result.
            return ServiceResult<IEnumerable<SearchableProduct>>.IsSuccess(rodsRequest.Payload.Select(i => new SearchableProduct(i.id, i.name, i.imageUrl)));
        }

        /// <summary>
        /// Carries the message of a failed item expansion into LoggingService.LogException.
        /// </summary>
        private class RodDataServiceException : Exception
        {
            public RodDataServiceException(string message) : base(message)
            {
            }

            public RodDataServiceException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }
    }
}
