/*
 * Serves Lure products from local storage: lists by category and brand, lists by brand, search
 * entries, and single lookups by id. Each method chains repository calls inherited from
 * GearFamilyDataService and returns the first failure unchanged. Stored families are mapped to
 * Lure objects through LureDataExtensions, with the Lure gear type fetched once per call.
 */
using PelraRio.Common.Models.Domain;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models;
using System.Collections.Generic;
using JalvoTro.Shared.Enums;
using System.Linq;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Common.Services.Data.Gear
{
    public class LureDataService : GearFamilyDataService,
        IBrowsableGearProductGearService<Lure>
    {
        public ServiceResult<Lure[]> GetAllForCategoryAndBrand(GearCategory gearCategory, Brand brand)
        {
            // A null brand or category passes a null id to the repository. Every returned family
            // is then mapped with the brand and category objects given here, not with ones looked
            // up from its own ids.
            var gearDataFamilyRequest = _gearFamilyRepository.GetAllItemsForBrandAndCategory(
                (long)GearType.Lure, 
                (long?)brand?.Id,
                (long?)gearCategory?.Id);
            if (gearDataFamilyRequest.Failure) return ServiceResult<Lure[]>.IsFailure(gearDataFamilyRequest);
            var gearDataFamily = gearDataFamilyRequest.Payload;

            var gearTypeRequest = GetGearType((int) GearType.Lure);
            if (gearTypeRequest.Failure) return ServiceResult<Lure[]>.IsFailure(gearTypeRequest);

            return ServiceResult<Lure[]>.IsSuccess(gearDataFamily.Select(r =>
                    r.ToDomainLure(brand, gearTypeRequest.Payload, gearCategory))
                .ToArray());
        }
        public ServiceResult<Lure[]> GetAllGoodItemsForBrand(Brand brand)
        {
            // brand is dereferenced without a null check, so callers must pass one.
            var gearDataFamilyRequest = _gearFamilyRepository.GetAllGoodItemsForBrand(
                (long)GearType.Lure, 
                brand.Id);
            if (gearDataFamilyRequest.Failure) return ServiceResult<Lure[]>.IsFailure(gearDataFamilyRequest.FailureMessage);
            var gearDataFamily = gearDataFamilyRequest.Payload;

            // Category ids are made distinct before the lookup, so three families sharing category
            // 7 request it only once.
            var categoriesDataRequest = _gearCategoryRepository.Get(gearDataFamily
                .Where(l => l.GearCategoryId.HasValue)
                .Select(l => l.GearCategoryId!.Value)
                .Distinct()
                .ToArray());
            if (categoriesDataRequest.Failure) return ServiceResult<Lure[]>.IsFailure(categoriesDataRequest.FailureMessage);
            var domainCategories = categoriesDataRequest.Payload.Select(l => l.ToDomain());
            
            var gearTypeRequest = GetGearType((int) GearType.Lure);
            if (gearTypeRequest.Failure) return ServiceResult<Lure[]>.IsFailure(gearTypeRequest);

            // The brand is wrapped in a one-element array for the list overload. That overload's
            // First call throws if a family's BrandId is set but differs from brand.Id. Likewise,
            // every GearCategoryId that is set must be among the loaded categories.
            return ServiceResult<Lure[]>.IsSuccess(gearDataFamily.Select(l =>
                    l.ToDomainLure(new [] {brand}, gearTypeRequest.Payload, domainCategories))
                .ToArray());
        }

        /// <inheritdoc />
        public ServiceResult<IEnumerable<SearchableProduct>> GetAllForSearch()
        {
            // Limits the search entries to Lure families, and wraps each in a SearchableProduct
            // when the result is enumerated.
            ServiceResult<IEnumerable<(long Id, string Brand, string Name)>> searchRequest =
                _gearFamilyRepository.GetAllForSearch((long) GearType.Lure);
            if (searchRequest.Failure)
                return ServiceResult<IEnumerable<SearchableProduct>>.IsFailure(searchRequest.FailureMessage);
            
            return ServiceResult<IEnumerable<SearchableProduct>>.IsSuccess(searchRequest.Payload.Select(i =>
                new SearchableProduct(i.Id, i.Brand, i.Name)));
        }

        /// <inheritdoc />
        public ServiceResult<Lure> Get(int id)
        {
            var gearFamilyRequest = _gearFamilyRepository.Get(id);
            if (gearFamilyRequest.Failure) return ServiceResult<Lure>.IsFailure(gearFamilyRequest);
            var gearFamily = gearFamilyRequest.Payload;

            // Looks up the brand, then the category, then the gear type, using the family's
            // nullable ids. The first failure is returned and the remaining lookups are skipped.
            var brandRequest = GetBrand(gearFamily.BrandId);
            if (brandRequest.Failure) return ServiceResult<Lure>.IsFailure(brandRequest);

            var gearCategoryRequest = GetGearCategory(gearFamily.GearCategoryId);
            if (gearCategoryRequest.Failure) return ServiceResult<Lure>.IsFailure(gearCategoryRequest);

            var gearTypeRequest = GetGearType((int) GearType.Lure);
            if (gearTypeRequest.Failure) return ServiceResult<Lure>.IsFailure(gearTypeRequest);

            return ServiceResult<Lure>.IsSuccess(gearFamily.ToDomainLure(brandRequest.Payload,
                    gearTypeRequest.Payload, gearCategoryRequest.Payload));
        }
    }
}
