using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public class ReelDataService : GearFamilyDataService, IBrowsableGearProductGearService<Reel>
    {
        /// <summary>
        /// Gathers the brands of the gear families in the category, using one batch brand lookup;
        /// families with no brand id are skipped before that lookup.
        /// </summary>
        public ServiceResult<Brand[]> GetReelBrandsForCategory(GearCategory gearCategory)
        {
            var gearFamiliesRequest = _gearFamilyRepository.GetAllForCategory(gearCategory.Id);
            if (gearFamiliesRequest.Failure)
                return ServiceResult<Brand[]>.IsFailure(gearFamiliesRequest);

            // Deferred query: it is enumerated when GetAllByIds consumes it, not on this line.
            var brandIds = gearFamiliesRequest.Payload.Where(r => r.BrandId.HasValue).Select(r => r.BrandId.Value);

            var brandsRequest = _brandRepository.GetAllByIds(brandIds);
            if (brandsRequest.Failure)
                return ServiceResult<Brand[]>.IsFailure(brandsRequest);

            return ServiceResult<Brand[]>.IsSuccess(brandsRequest.Payload.Select(m => m.ToDomain()).ToArray());
        }

        public ServiceResult<Reel[]> GetAllForCategoryAndBrand(GearCategory gearCategory, Brand brand)
        {
            // A null brand or category forwards a null id to the repository instead of throwing
            // here. The gear type enum is cast to long for this repository call and to int for
            // GetGearType below.
            var reelsRequest = _gearFamilyRepository.GetAllItemsForBrandAndCategory((long)JalvoTro.Shared.Enums.GearType.Reel, brand?.Id, gearCategory?.Id);
            if (reelsRequest.Failure)
                return ServiceResult<Reel[]>.IsFailure(reelsRequest);

            // The gear type is looked up once and shared by every reel built below, since all
            // results are reels.
            var gearTypeRequest = GetGearType((int)JalvoTro.Shared.Enums.GearType.Reel);
            if (gearTypeRequest.Failure)
                return ServiceResult<Reel[]>.IsFailure(gearTypeRequest);

            // Each reel gets the caller's brand object and a one-element category array holding
            // the requested category, rather than values re-read from its own record.
            return ServiceResult<Reel[]>.IsSuccess(reelsRequest.Payload.Select(r => r.ToDomainReel(brand, gearTypeRequest.Payload, new[] { gearCategory })).ToArray());
        }

        public ServiceResult<Reel[]> GetAllGoodItemsForBrand(Brand brand)
        {
            // Unlike GetAllForCategoryAndBrand, brand must not be null here, because brand.Id is
            // read directly.
            var gearFamiliesRequest = _gearFamilyRepository.GetAllGoodItemsForBrand((long)JalvoTro.Shared.Enums.GearType.Reel, brand.Id);
            if (gearFamiliesRequest.Failure)
                return ServiceResult<Reel[]>.IsFailure(gearFamiliesRequest);

            var gearFamilies = gearFamiliesRequest.Payload;

            // Category ids of all returned families go into one batch lookup; families without a
            // category are left out of it.
            var categoryIds = gearFamilies.Where(r => r.GearCategoryId.HasValue)
                .Select(r => r.GearCategoryId.Value)
                .ToArray();

            var categoryRequest = _gearCategoryRepository.Get(categoryIds);
            if (categoryRequest.Failure)
                return ServiceResult<Reel[]>.IsFailure(categoryRequest);

            var gearTypeRequest = GetGearType((int)JalvoTro.Shared.Enums.GearType.Reel);
            if (gearTypeRequest.Failure)
                return ServiceResult<Reel[]>.IsFailure(gearTypeRequest);

            // Every reel receives the same converted category sequence, built from all categories
            // fetched above, together with the caller's brand.
            return ServiceResult<Reel[]>.IsSuccess(gearFamilies.Select(r => r.ToDomainReel(brand, gearTypeRequest.Payload, categoryRequest.Payload.Select(d => d.ToDomain()))).ToArray());
        }

        public ServiceResult<Reel> Get(int id)
        {
            var gearFamilyRequest = _gearFamilyRepository.Get(id);
            if (gearFamilyRequest.Failure)
                return ServiceResult<Reel>.IsFailure(gearFamilyRequest);

            var gearFamily = gearFamilyRequest.Payload;

            return ExpandReel(gearFamily);
        }

        public ServiceResult<IEnumerable<SearchableProduct>> GetAllForSearch()
        {
            var reelsRequest = _gearFamilyRepository.GetAllForSearch((long)JalvoTro.Shared.Enums.GearType.Reel);
            if (reelsRequest.Failure)
                return ServiceResult<IEnumerable<SearchableProduct>>.IsFailure(reelsRequest);

            return ServiceResult<IEnumerable<SearchableProduct>>.IsSuccess(reelsRequest.Payload.Select(i => new SearchableProduct(i.id, i.name, i.imageUrl)));
        }

        /// <summary>
        /// Takes a gear item id, not a family id as Get does. It resolves the item first, then its
        /// parent family through GearFamilyId, and stops at the first failure.
        /// </summary>
        public ServiceResult<SpecificReel> GetSpecificReel(int gearItemId)
        {
            var gearItemRequest = _gearItemRepository.Get(gearItemId);
            if (gearItemRequest.Failure)
                return ServiceResult<SpecificReel>.IsFailure(gearItemRequest);

            var gearItem = gearItemRequest.Payload;

            var gearFamilyRequest = _gearFamilyRepository.Get(gearItem.GearFamilyId);
            if (gearFamilyRequest.Failure)
                return ServiceResult<SpecificReel>.IsFailure(gearFamilyRequest);

            var gearFamily = gearFamilyRequest.Payload;

            var expandReelRequest = ExpandReel(gearFamily);
            if (expandReelRequest.Failure)
                return ServiceResult<SpecificReel>.IsFailure(expandReelRequest);

            var reel = expandReelRequest.Payload;

            return ExpandSpecificReel(reel, gearItem);
        }

        /// <summary>
        /// Resolves brand, category and gear type one at a time and stops at the first failure. The
        /// gear type comes from the reel enum value, not from the record itself.
        /// </summary>
        private ServiceResult<Reel> ExpandReel(LocalStorage.Models.Gear.GearFamily dataReel)
        {
            var brandRequest = GetBrand(dataReel.BrandId);
            if (brandRequest.Failure)
                return ServiceResult<Reel>.IsFailure(brandRequest);

            var gearCategoryRequest = GetGearCategory(dataReel.GearCategoryId);
            if (gearCategoryRequest.Failure)
                return ServiceResult<Reel>.IsFailure(gearCategoryRequest);

            var gearTypeRequest = GetGearType((int)JalvoTro.Shared.Enums.GearType.Reel);
            if (gearTypeRequest.Failure)
                return ServiceResult<Reel>.IsFailure(gearTypeRequest);

            return ServiceResult<Reel>.IsSuccess(dataReel.ToDomainReel(brandRequest.Payload, gearTypeRequest.Payload, gearCategoryRequest.Payload));
        }

        private ServiceResult<SpecificReel> ExpandSpecificReel(Reel Reel, LocalStorage.Models.Gear.GearItem gearItem)
        {
            // Properties are keyed by the gear item's Id; the already expanded reel is passed
            // through unchanged into the SpecificReel.
            var gearItemPropertiesRequest = _gearItemPropertyRepository.GetPropertiesForGearItem(gearItem.Id);

            if (gearItemPropertiesRequest.Failure)
                return ServiceResult<SpecificReel>.IsFailure(gearItemPropertiesRequest);

            var gearItemProperties = gearItemPropertiesRequest.Payload;

            var specificReel = new SpecificReel(Reel, gearItem.ToDomain(gearItemProperties));

            return ServiceResult<SpecificReel>.IsSuccess(specificReel);
        }
    }
}
