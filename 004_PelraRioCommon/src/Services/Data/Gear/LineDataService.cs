/*
 * Reads line gear families, items, brands, categories and colors through repositories inherited
 * from GearFamilyDataService, and turns them into domain objects wrapped in ServiceResult. Every
 * method runs its lookups one after another and returns the first failure at once, so later
 * lookups are skipped. Get and GetSpecificLine share ExpandLine, which fills in the category,
 * brand and gear type for one family. GetSpecificLine then adds the item's properties and optional
 * color through ExpandSpecificLine. The list methods fetch the Line gear type once per call and
 * reuse it for every family they map.
 */
using System.Linq;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Repository.Gear;
using JalvoTro.Shared.Enums;
using System.Collections.Generic;
using MvvmCross;
using Brand = PelraRio.Domain.Gear.Brand;
using GearCategory = PelraRio.Domain.Gear.GearCategory;
using GearFamily = PelraRio.LocalStorage.Models.Gear.GearFamily;
using GearItem = PelraRio.LocalStorage.Models.Gear.GearItem;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Common.Services.Data.Gear
{
    public class LineDataService : GearFamilyDataService,
        IBrowsableGearProductGearService<PelraRio.Domain.Gear.Line>
    {
        /// <summary>
        /// Resolved from the MvvmCross container when the service instance is created, so
        /// ColorRepository must be registered before any LineDataService is constructed; only
        /// ExpandSpecificLine uses it.
        /// </summary>
        private readonly ColorRepository _colorRepository = Mvx.IoCProvider.Resolve<ColorRepository>();
        
        /// <summary>
        /// Collects the brands for a category in two lookups: first every gear family in the
        /// category, then the brands whose ids those families reference.
        /// </summary>
        public ServiceResult<Brand[]> GetLineBrandsForCategory(GearCategory gearCategory)
        {
            var gearFamilyRequest = _gearFamilyRepository.GetAllForCategory(gearCategory.Id);
            if (gearFamilyRequest.Failure) return ServiceResult<Brand[]>.IsFailure(gearFamilyRequest);

            // Families without a BrandId are dropped. The query is deferred and not made distinct,
            // so if three families share brand 4, the id 4 appears three times in what GetAllByIds
            // receives.
            var brandIds = gearFamilyRequest.Payload
                .Where(r => r.BrandId.HasValue)
                .Select(r => r.BrandId.Value);

            var brandsRequest = _brandRepository.GetAllByIds(brandIds);
            if (brandsRequest.Failure) return ServiceResult<Brand[]>.IsFailure(brandsRequest);
            
            // Each stored brand is mapped to its domain form, in whatever order GetAllByIds
            // returns them.
            return ServiceResult<Brand[]>.IsSuccess(brandsRequest.Payload
                .Select(m => m.ToDomain())
                .ToArray());
        }
        
        /// <summary>
        /// Either argument may be null, because the null-conditional casts pass a null id to the
        /// repository. Every returned family is mapped with the same brand and a one-element
        /// category array holding gearCategory, even when gearCategory is null.
        /// </summary>
        public ServiceResult<PelraRio.Domain.Gear.Line[]> GetAllForCategoryAndBrand(GearCategory gearCategory, Brand brand)
        {
            var gearDataFamilyRequest = _gearFamilyRepository.GetAllItemsForBrandAndCategory(
                (long)GearType.Line, 
                (long?) brand?.Id, 
                (long?)gearCategory?.Id);
            if (gearDataFamilyRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line[]>.IsFailure(gearDataFamilyRequest);
            
            // The gear type is fetched only after the families succeed, so a family failure hides
            // any gear type failure.
            var gearTypeRequest = GetGearType((int) GearType.Line);
            if (gearTypeRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line[]>.IsFailure(gearTypeRequest);

            return ServiceResult<PelraRio.Domain.Gear.Line[]>.IsSuccess(gearDataFamilyRequest.Payload.Select(r =>
                    r.ToDomainLine(brand, gearTypeRequest.Payload, new [] { gearCategory }))
                .ToArray());
        }

        /// <summary>
        /// brand is dereferenced without a null check, so callers must pass one. Categories are
        /// loaded once for the whole set, not once per family.
        /// </summary>
        public ServiceResult<PelraRio.Domain.Gear.Line[]> GetAllGoodItemsForBrand(Brand brand)
        {
            var gearDataFamilyRequest = _gearFamilyRepository.GetAllGoodItemsForBrand(
                (long)GearType.Line, 
                brand.Id);
            if (gearDataFamilyRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line[]>.IsFailure(gearDataFamilyRequest);
            var gearDataFamily = gearDataFamilyRequest.Payload;
            
            // Ids are not made distinct here, so a category shared by several families appears in
            // the array more than once.
            var categoryIds = gearDataFamily.Where(r => r.GearCategoryId.HasValue).Select(r => r.GearCategoryId.Value).ToArray();
            var gearDataCategoryRequest = _gearCategoryRepository.Get(categoryIds);
            if (gearDataCategoryRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line[]>.IsFailure(gearDataCategoryRequest.FailureMessage);
            var domainLineTypes = gearDataCategoryRequest.Payload.Select(l => l.ToDomain());

            var gearTypeRequest = GetGearType((int) GearType.Line);
            if (gearTypeRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line[]>.IsFailure(gearTypeRequest);

            return ServiceResult<PelraRio.Domain.Gear.Line[]>.IsSuccess(gearDataFamily.Select(l =>
                    l.ToDomainLine(brand, gearTypeRequest.Payload, domainLineTypes))
                .ToArray());
        }

        /// <inheritdoc />
        public ServiceResult<PelraRio.Domain.Gear.Line> Get(int id)
        {
            // Loads one stored family by id and hands it to ExpandLine to build the full domain
            // Line.
            var gearFamilyRequest = _gearFamilyRepository.Get(id);
            if (gearFamilyRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line>.IsFailure(gearFamilyRequest);
            var gearFamily = gearFamilyRequest.Payload;

            return ExpandLine(gearFamily);
        }

        /// <summary>
        /// Fills in the related objects for one stored family in a fixed order: category, then
        /// brand, then gear type. It stops at the first lookup that fails. The nullable ids on the
        /// family are passed straight to GetGearCategory and GetBrand.
        /// </summary>
        private ServiceResult<PelraRio.Domain.Gear.Line> ExpandLine(GearFamily gearFamily)
        {
            var categoryRequest = GetGearCategory(gearFamily.GearCategoryId);
            if (categoryRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line>.IsFailure(categoryRequest);
            
            var brandRequest = GetBrand(gearFamily.BrandId);
            if (brandRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line>.IsFailure(brandRequest);

            var gearTypeRequest = GetGearType((int) GearType.Line);
            if (gearTypeRequest.Failure) return ServiceResult<PelraRio.Domain.Gear.Line>.IsFailure(gearTypeRequest);

            return ServiceResult<PelraRio.Domain.Gear.Line>.IsSuccess(gearFamily.ToDomainLine(brandRequest.Payload, gearTypeRequest.Payload, categoryRequest.Payload));
        }

        /// <inheritdoc />
        public ServiceResult<IEnumerable<SearchableProduct>> GetAllForSearch()
        {
            // Asks the repository only for Line families, each given as an id, brand name and
            // product name.
            ServiceResult<IEnumerable<(long Id, string Brand, string Name)>> searchRequest =
                _gearFamilyRepository.GetAllForSearch((long) GearType.Line);
            if (searchRequest.Failure)
                return ServiceResult<IEnumerable<SearchableProduct>>.IsFailure(searchRequest.FailureMessage);
            
            // The Select is deferred, so the SearchableProduct objects are built when the caller
            // enumerates the result.
            return ServiceResult<IEnumerable<SearchableProduct>>.IsSuccess(searchRequest.Payload.Select(i =>
                new SearchableProduct(i.Id, i.Brand, i.Name)));
        }

        /// <inheritdoc />
        public ServiceResult<SpecificLine> GetSpecificLine(int gearItemId)
        {
            // Builds a single item in four stages: the item, its parent family via GearFamilyId,
            // the expanded Line through ExpandLine, and finally the item's properties and color in
            // ExpandSpecificLine.
            var gearItemRequest = _gearItemRepository.Get(gearItemId);
            if (gearItemRequest.Failure) return ServiceResult<SpecificLine>.IsFailure(gearItemRequest);
            var gearItem = gearItemRequest.Payload;

            var gearFamilyRequest = _gearFamilyRepository.Get(gearItem.GearFamilyId);
            if (gearFamilyRequest.Failure) return ServiceResult<SpecificLine>.IsFailure(gearFamilyRequest);
            var gearFamily = gearFamilyRequest.Payload;

            var lineRequest = ExpandLine(gearFamily);
            if (lineRequest.Failure) return ServiceResult<SpecificLine>.IsFailure(lineRequest);
            var line = lineRequest.Payload;

            return ExpandSpecificLine(line, gearItem);
        }

        private ServiceResult<SpecificLine> ExpandSpecificLine(PelraRio.Domain.Gear.Line Line, GearItem gearItem)
        {
            // Loads the item's key/value properties. They are used twice: to find the color, and
            // to map the item itself at the end.
            var gearItemPropertyRequest = _gearItemPropertyRepository.GetPropertiesForGearItem(gearItem.Id);
            if (gearItemPropertyRequest.Failure) return ServiceResult<SpecificLine>.IsFailure(gearItemPropertyRequest);
            var gearItemProperties = gearItemPropertyRequest.Payload;
            
            PelraRio.Domain.Gear.Color color = null;
            // Only the first property with the key Line.ColorId counts. If that property is
            // missing, or its value is not an integer such as "abc", color stays null and no error
            // is raised. A value of "12" leads to a lookup of color 12.
            var dataGearProperty = gearItemProperties.FirstOrDefault(p => p.Key == "Line.ColorId");
            if (dataGearProperty != null && int.TryParse(dataGearProperty.Value, out var colorId))
            {
                var dataColorRequest = _colorRepository.Get(colorId);
                // When the id parses but the color lookup fails, the whole call fails, and the
                // repository message is prefixed with context.
                if (dataColorRequest.Failure) return ServiceResult<SpecificLine>.IsFailure("Failed to get line color: " + dataColorRequest.FailureMessage);
                color = dataColorRequest.Payload.ToDomain();
            }

            // Combines the expanded parent line, the item mapped with its properties, and the
            // color, which may be null.
            var specificLine = new SpecificLine(Line, gearItem.ToDomain(gearItemProperties), color);
            
            return ServiceResult<SpecificLine>.IsSuccess(specificLine);
        }
    }
}
