using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Repository.Gear;
using MoreLinq;
using MvvmCross;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Exceptions;
using GearBaseEntity = PelraRio.LocalStorage.Models.Gear.GearFamily;


namespace PelraRio.Common.Services.Data.Gear
{
	public class GearFamilyDataService
	{

		/// <summary>
		/// Every repository is resolved from the MvvmCross container by a field initializer, so all
		/// of them must be registered before this service is constructed.
		/// </summary>
		protected readonly GearFamilyRepository _gearFamilyRepository = Mvx.IoCProvider.Resolve<GearFamilyRepository>();

		protected readonly GearItemRepository _gearItemRepository = Mvx.IoCProvider.Resolve<GearItemRepository>();

		protected readonly GearItemPropertyRepository _gearItemPropertyRepository = Mvx.IoCProvider.Resolve<GearItemPropertyRepository>();

		protected readonly GearTypeRepository _gearTypeRepository = Mvx.IoCProvider.Resolve<GearTypeRepository>();

		protected readonly GearCategoryRepository _gearCategoryRepository = Mvx.IoCProvider.Resolve<GearCategoryRepository>();

		protected readonly BrandRepository _brandRepository = Mvx.IoCProvider.Resolve<BrandRepository>();
			/// <summary>
			/// A null brand id is not an error: it gives a successful result whose payload is null.
			/// Only a present id whose repository lookup fails gives a failure.
			/// </summary>
			protected ServiceResult<Brand> GetBrand(int? brandId)
		{
			Brand domainBrand = null;
			if (brandId.HasValue)
			{
				var brandResult = _brandRepository.Get(brandId.Value);
				if (brandResult.Failure)
				{
					return ServiceResult<Brand>.IsFailure(brandResult);
				}

				domainBrand = brandResult.Payload.ToDomain();
			}

			return ServiceResult<Brand>.IsSuccess(domainBrand);
		}

		/// <summary>
		/// Follows the same rule as GetBrand: a null category id gives success with a null payload,
		/// and only a failed repository lookup gives a failure.
		/// </summary>
		protected ServiceResult<GearCategory> GetGearCategory(int? categoryId)
		{
			GearCategory domainGearCategory = null;
			if (categoryId.HasValue)
			{
				var gearCategoryResult = _gearCategoryRepository.Get(categoryId.Value);
				if (gearCategoryResult.Failure)
				{
					return ServiceResult<GearCategory>.IsFailure(gearCategoryResult);
				}
				domainGearCategory = gearCategoryResult.Payload.ToDomain();
			}

			return ServiceResult<GearCategory>.IsSuccess(domainGearCategory);
		}
		/// <summary>
		/// The id is not nullable, so a gear type is always looked up, and a failed lookup always
		/// fails the caller.
		/// </summary>
		protected ServiceResult<GearType> GetGearType(int gearTypeId)
		{
			var gearTypeResult = _gearTypeRepository.Get(gearTypeId);
			if (gearTypeResult.Failure)
			{
				return ServiceResult<GearType>.IsFailure(gearTypeResult);
			}
			return ServiceResult<GearType>.IsSuccess(gearTypeResult.Payload.ToDomain());
		}

		/// <summary>
		/// Resolves the gear type first, then the category, then the brand. The first one that
		/// fails ends the call, and the later lookups are skipped.
		/// </summary>
		public ServiceResult<Domain.Gear.GearFamily> Get(int gearFamilyId)
		{
			var gearFamilyResult = _gearFamilyRepository.Get(gearFamilyId);
			if (gearFamilyResult.Failure)
			{
				return ServiceResult<Domain.Gear.GearFamily>.IsFailure(gearFamilyResult);
			}

			var gearFamily = gearFamilyResult.Payload;
			var getGearTypeResult = GetGearType(gearFamily.GearTypeId);
			if (getGearTypeResult.Failure)
			{
				return ServiceResult<Domain.Gear.GearFamily>.IsFailure(getGearTypeResult);
			}

			var getGearCategoryResult = GetGearCategory(gearFamily.GearCategoryId);
			if (getGearCategoryResult.Failure)
			{
				return ServiceResult<Domain.Gear.GearFamily>.IsFailure(getGearCategoryResult);
			}

			var getBrandResult = GetBrand(gearFamily.BrandId);
			if (getBrandResult.Failure)
			{
				return ServiceResult<Domain.Gear.GearFamily>.IsFailure(getBrandResult);
			}

			return ServiceResult<Domain.Gear.GearFamily>.IsSuccess(gearFamilyResult.Payload.ToDomain(
				getBrandResult.Payload, getGearTypeResult.Payload, getGearCategoryResult.Payload));
		}

		/// <summary>
		/// Loads the related brands, categories and types in one repository call each, rather than
		/// one call per family, and then pairs them up in memory.
		/// </summary>
		public ServiceResult<Domain.Gear.GearFamily[]> GetByIds(IReadOnlyCollection<int> ids)
		{
			var gearFamiliesDataResult = _gearFamilyRepository.Get(ids);
			if (gearFamiliesDataResult.Failure) return ServiceResult<Domain.Gear.GearFamily[]>.IsFailure(gearFamiliesDataResult);
			var dataGearFamilies = gearFamiliesDataResult.Payload;

			var dataBrandsResult = _brandRepository.GetAllByIds(dataGearFamilies.Where(l => l.BrandId.HasValue).Select(l => l.BrandId.Value).ToArray());
			if (dataBrandsResult.Failure) return ServiceResult<Domain.Gear.GearFamily[]>.IsFailure(dataBrandsResult);
			// The Select is lazy, so the brands are converted to domain objects only when the
			// families are mapped in the return statement.
			var domainBrands = dataBrandsResult.Payload.Select(m => m.ToDomain());

			var dataGearCategoriesResult = _gearCategoryRepository.Get(
				dataGearFamilies.Where(t => t.GearCategoryId.HasValue).Select(t => t.GearCategoryId.Value).ToArray());
			if (dataGearCategoriesResult.Failure) return ServiceResult<Domain.Gear.GearFamily[]>.IsFailure(dataGearCategoriesResult);
			var domainGearCategories = dataGearCategoriesResult.Payload.Select(c => c.ToDomain());

			// Type ids are made distinct before the query. For example, families with types 3, 3
			// and 5 ask for [3, 5].
			var dataGearTypesResult = _gearTypeRepository.Get(dataGearFamilies.Select(r => r.GearTypeId).Distinct()
				.ToArray());
			if (dataGearTypesResult.Failure) return ServiceResult<Domain.Gear.GearFamily[]>.IsFailure(dataGearTypesResult);
			var domainGearTypes = dataGearTypesResult.Payload.Select(c => c.ToDomain());

			// Each family picks its related records with Single in the extension overloads. A
			// related id that is missing from a batch, or appears in it more than once, throws
			// InvalidOperationException instead of returning a failure result.
			return ServiceResult<Domain.Gear.GearFamily[]>.IsSuccess(dataGearFamilies.Select(l => l.ToDomain(domainBrands, domainGearTypes, domainGearCategories)).ToArray());
		}

		/// <summary>
		/// The caller supplies the brand, and it must not be null because brand.Id is read. That
		/// same brand is set on every returned family without a repository lookup.
		/// </summary>
		public ServiceResult<Domain.Gear.GearFamily[]> GetAllGoodItemsForBrand(Brand brand)
		{
			var gearFamiliesResult = _gearFamilyRepository.GetAllGoodItemsForBrand(brand.Id);
			if (gearFamiliesResult.Failure) return ServiceResult<Domain.Gear.GearFamily[]>.IsFailure(gearFamiliesResult);
			var dataGearFamilies = gearFamiliesResult.Payload;

			var gearTypesResult = _gearTypeRepository.Get(dataGearFamilies.Select(r => r.GearTypeId).Distinct().ToArray());
			if (gearTypesResult.Failure) return ServiceResult<Domain.Gear.GearFamily[]>.IsFailure(gearTypesResult);
			var domainGearTypes = gearTypesResult.Payload.Select(l => l.ToDomain());

			// Only families that have a category id add to this query, and the ids are made
			// distinct first.
			var gearCategoriesResult = _gearCategoryRepository.Get(dataGearFamilies.Where(r => r.GearCategoryId.HasValue).Select(r => r.GearCategoryId.Value).Distinct().ToArray());
			if (gearCategoriesResult.Failure) return ServiceResult<Domain.Gear.GearFamily[]>.IsFailure(gearCategoriesResult);
			var domainGearCategories = gearCategoriesResult.Payload.Select(l => l.ToDomain());

			return ServiceResult<Domain.Gear.GearFamily[]>.IsSuccess(dataGearFamilies.Select(l => l.ToDomain(brand, domainGearTypes, domainGearCategories)).ToArray());
		}

		/// <summary>
		/// A failure from GetByIds is returned as it is. On success, any family whose ShopUrl or
		/// ImageUrl is null, empty or whitespace is dropped, so a family with ShopUrl "  " is left
		/// out.
		/// </summary>
		public ServiceResult<Domain.Gear.GearFamily[]> GetPopularGearBy(IReadOnlyCollection<int> serverIds)
		{
			var familiesResult = GetByIds(serverIds);
			if (familiesResult.Failure) return familiesResult;

			return ServiceResult<Domain.Gear.GearFamily[]>.IsSuccess(familiesResult.Payload.Where(l => !string.IsNullOrWhiteSpace(l.ShopUrl) && !string.IsNullOrWhiteSpace(l.ImageUrl)).ToArray());
		}
	}
}
