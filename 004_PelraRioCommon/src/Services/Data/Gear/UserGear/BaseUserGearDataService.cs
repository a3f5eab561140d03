/*
 * Loads a user's gear records of one gear type from local storage and turns each one into a domain
 * object of type TDomain. Subclasses supply the gear type and the final mapping from a record plus
 * its properties. All lookups go through repositories resolved from the MvvmCross container.
 * Results travel as ServiceResult values, and failures are passed back up rather than thrown.
 * Reads go from the repository record, to its stored property values, to the abstract
 * ExpandUserGear overload. Deletion marks the record as deleted and queues it for upload. The
 * GetBrand, GetGearCategory and GetGearType helpers let subclasses resolve related lookup data
 * while mapping.
 */
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Domain.Gear;
using PelraRio.LocalStorage.Models.UserGear;
using PelraRio.LocalStorage.Repository.Gear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public abstract class BaseUserGearDataService<TDomain> : IUserGearDataService<TDomain>
        where TDomain : Domain.UserGear.UserGear
    {
        /// <summary>
        /// Every repository and service here is resolved by a field initializer when a subclass is
        /// constructed, so each must be registered in the container before the first instance is
        /// created.
        /// </summary>
        protected readonly UserGearRepository _userGearRepository = Mvx.IoCProvider.Resolve<UserGearRepository>();
        protected readonly GearFamilyRepository _gearFamilyRepository = Mvx.IoCProvider.Resolve<GearFamilyRepository>();
        protected readonly GearItemRepository _gearItemRepository = Mvx.IoCProvider.Resolve<GearItemRepository>();
        protected readonly GearItemPropertyRepository _gearItemPropertyRepository = Mvx.IoCProvider.Resolve<GearItemPropertyRepository>();
        protected readonly BrandRepository _brandRepository = Mvx.IoCProvider.Resolve<BrandRepository>();
        protected readonly GearTypeRepository _gearTypeRepository = Mvx.IoCProvider.Resolve<GearTypeRepository>();
        protected readonly GearCategoryRepository _gearCategoryRepository = Mvx.IoCProvider.Resolve<GearCategoryRepository>();
        protected readonly UserGearPropertyRepository _userGearPropertyRepository = Mvx.IoCProvider.Resolve<UserGearPropertyRepository>();
        protected readonly ColorRepository _colorRepository = Mvx.IoCProvider.Resolve<ColorRepository>();
        protected readonly Common.Services.Sync.DataUploadService _uploader = Mvx.IoCProvider.Resolve<Common.Services.Sync.DataUploadService>();

        protected readonly WaypointDataService _waypointDataService = Mvx.IoCProvider.Resolve<WaypointDataService>();

        /// <summary>
        /// Passes the work to the waypoint service and identifies the gear kind by the simple class
        /// name of TDomain, which carries no namespace.
        /// </summary>
        public virtual ServiceResult<UserGearStatistics> Statistics(int itemId)
        {
            return _waypointDataService.Statistics(itemId, typeof(TDomain).Name);
        }

        public virtual ServiceResult<bool> UserOwnsItem(long gearFamilyId) => _userGearRepository.UserHasItem(gearFamilyId);

        /// <summary>
        /// Filters by both this service's GearType and the brand, then expands each record. Records
        /// that fail to expand are dropped without notice, so the array can be shorter than the
        /// repository result and still be reported as success.
        /// </summary>
        public virtual ServiceResult<TDomain[]> GetItemsForBrand(long brandId)
        {
            ServiceResult<LocalStorage.Models.UserGear.UserGear[]> serviceResultUserGear = _userGearRepository.GetAllItemsForBrand((long)GearType, brandId);
            return serviceResultUserGear.Failure
                ? ServiceResult<TDomain[]>.IsFailure(serviceResultUserGear)
                : ServiceResult<TDomain[]>.IsSuccess(serviceResultUserGear.Payload.Select(l => ExpandUserGear(l)).Where(i => i.Success).Select(i => i.Payload).ToArray());
        }

        /// <summary>
        /// Uses the same drop-on-failure rule as GetItemsForBrand. This overload always returns
        /// success, even when every record fails, in which case the array is empty.
        /// </summary>
        protected virtual ServiceResult<TDomain[]> ExpandUserGear(IEnumerable<LocalStorage.Models.UserGear.UserGear> dataUserGears)
        {
            return ServiceResult<TDomain[]>.IsSuccess(dataUserGears
                .Select(r => ExpandUserGear(r))
                .Where(a => a.Success)
                .Select(a => a.Payload)
                .ToArray());
        }

        /// <summary>
        /// Loads the record's stored property values by its Id before handing both to the subclass
        /// mapping. A failed property lookup stops expansion for this record only.
        /// </summary>
        protected virtual ServiceResult<TDomain> ExpandUserGear(LocalStorage.Models.UserGear.UserGear dataUserGear)
        {
            ServiceResult<UserGearPropertyValue[]> propRequest = _userGearPropertyRepository.GetPropertiesForUserGear(dataUserGear.Id);
            if (propRequest.Failure)
            {
                return ServiceResult<TDomain>.IsFailure(propRequest);
            }

            UserGearPropertyValue[] propertyValues = propRequest.Payload;

            return ExpandUserGear(dataUserGear, propertyValues);
        }

        /// <summary>
        /// Each gear kind implements this to build TDomain from the record and its key/value
        /// properties. It also receives records that GetItemForApiModel built in memory and never
        /// saved.
        /// </summary>
        protected abstract ServiceResult<TDomain> ExpandUserGear(LocalStorage.Models.UserGear.UserGear userGear,
            UserGearPropertyValue[] propertyValues);
        
        /// <summary>
        /// Cast to long and used as the gear-type filter in GetItemsForBrand, GetAll and
        /// CountForBrand.
        /// </summary>
        protected abstract JalvoTro.Shared.Enums.GearType GearType { get; }

        /// <summary>
        /// Exceptions from the repository or from the subclass mapping are caught, logged and
        /// turned into a failure result, so callers only need to check Failure.
        /// </summary>
        public ServiceResult<TDomain> Get(int userGearId)
        {
            try
            {
                ServiceResult<LocalStorage.Models.UserGear.UserGear> userGearRequest = _userGearRepository.Get(userGearId);

                if (userGearRequest.Failure)
                {
                    return ServiceResult<TDomain>.IsFailure(userGearRequest);
                }

                return ExpandUserGear(userGearRequest.Payload);
            }
            catch (Exception e)
            {
                string message = $"Failed to {nameof(Get)}. {e.Message} for {userGearId}";
                LoggingService.LogException(e, message);
                return ServiceResult<TDomain>.IsFailure(message);
            }
        }

        /// <summary>
        /// Unlike GetAll, this call does not fail as a whole when single records fail: the
        /// collection ExpandUserGear overload skips them.
        /// </summary>
        public ServiceResult<TDomain[]> Get(IEnumerable<int> userGearIds)
        {
            try
            {
                ServiceResult<LocalStorage.Models.UserGear.UserGear[]> dataUserGears = _userGearRepository.Get(userGearIds);

                if (dataUserGears.Failure)
                {
                    return ServiceResult<TDomain[]>.IsFailure(dataUserGears);
                }

                return ExpandUserGear(dataUserGears.Payload);
            }
            catch (Exception e)
            {
                string message = $"Failed to {nameof(Get)}. {e.Message} for {userGearIds}";
                LoggingService.LogException(e, message);
                return ServiceResult<TDomain[]>.IsFailure(message);
            }
        }

        /// <summary>
        /// All or nothing: every record is expanded first, and the first failure in record order is
        /// returned if there is one. For example, with three records where the second and third
        /// fail, the second one's failure is reported and no partial array is returned.
        /// </summary>
        public ServiceResult<TDomain[]> GetAll()
        {
            try
            {
                ServiceResult<LocalStorage.Models.UserGear.UserGear[]> sr = _userGearRepository.GetAll((long)GearType);
                if (sr.Failure)
                {
                    return ServiceResult<TDomain[]>.IsFailure(sr);
                }

                ServiceResult<TDomain>[] all = sr.Payload.Select(ug => ExpandUserGear(ug)).ToArray();

                if (all.Any(r => r.Failure))
                {
                    return ServiceResult<TDomain[]>.IsFailure(all.First(r => r.Failure));
                }

                return ServiceResult<TDomain[]>.IsSuccess(all.Select(r => r.Payload).ToArray());
            }
            catch (Exception e)
            {
                string message = $"UserBaitDataService.GetAll | {e.Message}";
                LoggingService.LogException(e, message);
                return ServiceResult<TDomain[]>.IsFailure(message);
            }
        }

        /// <summary>
        /// A null id is not an error: it gives success with a null Brand. Only a present id that
        /// the repository cannot load produces a failure.
        /// </summary>
        protected ServiceResult<Brand> GetBrand(int? brandId)
        {
            Brand brand = null;
            if (brandId.HasValue)
            {
                ServiceResult<LocalStorage.Models.Gear.Brand> brandRequest = _brandRepository.Get(brandId.Value);

                if (brandRequest.Failure)
                {
                    return ServiceResult<Brand>.IsFailure(brandRequest);
                }

                brand = brandRequest.Payload.ToDomain();
            }

            return ServiceResult<Brand>.IsSuccess(brand);
        }

        /// <summary>
        /// Follows the same optional-id rule as GetBrand: no category id means success with a null
        /// category.
        /// </summary>
        protected ServiceResult<GearCategory> GetGearCategory(int? categoryId)
        {
            GearCategory category = null;
            if (categoryId.HasValue)
            {
                ServiceResult<LocalStorage.Models.Gear.GearCategory> request = _gearCategoryRepository.Get(categoryId.Value);

                if (request.Failure)
                {
                    return ServiceResult<GearCategory>.IsFailure(request);
                }

                category = request.Payload.ToDomain();
            }

            return ServiceResult<GearCategory>.IsSuccess(category);

        }

        /// <summary>
        /// Unlike the brand and category helpers, the id is required, and any repository failure is
        /// passed straight through.
        /// </summary>
        protected ServiceResult<GearType> GetGearType(int gearTypeId)
        {
            ServiceResult<LocalStorage.Models.Gear.GearType> request = _gearTypeRepository.Get(gearTypeId);
            if (request.Failure)
            {
                return ServiceResult<GearType>.IsFailure(request);
            }
            GearType gearType = request.Payload.ToDomain();
            return ServiceResult<GearType>.IsSuccess(gearType);
        }

        /// <summary>
        /// Builds an in-memory record from a server model without saving it. It first checks that
        /// the model's gear family exists locally, and a failed or empty family lookup returns a
        /// failure before any mapping.
        /// </summary>
        public virtual ServiceResult<TDomain> GetItemForApiModel(SharedUserGearModel apiModel)
        {
            JalvoTro.Web.Api.Models.UserGear.UserGearModel m = apiModel.UserGear;

            ServiceResult<LocalStorage.Models.Gear.GearFamily> gearFamilyRequest = _gearFamilyRepository.Get(m.GearFamilyId);

            if (gearFamilyRequest.Failure || gearFamilyRequest.Payload is null)
            {
                return ServiceResult<TDomain>.IsFailure(
                    $"Couldn't find bait when loading gear family [{m.GearFamilyId}] in {nameof(UserBaitDataService)}.{nameof(GetItemForApiModel)}");
            }

            // ServerId holds the server model's Id. The local Id stays at its default because
            // nothing is inserted.
            LocalStorage.Models.UserGear.UserGear localUserGear = new LocalStorage.Models.UserGear.UserGear
            {
                ImageUrl = m.ImageUrl,
                Notes = m.Notes,
                ServerId = m.Id,
                GearFamilyId = m.GearFamilyId
            };

            // Each server property becomes a local key/value entry linked to localUserGear.Id, so
            // the subclass mapping sees the same shape as properties loaded from storage.
            UserGearPropertyValue[] userGearValues = m.Properties.Select(p => new UserGearPropertyValue
            {
                Key = p.Key, Value = p.Value, UserGearId = localUserGear.Id
            }).ToArray();

            return ExpandUserGear(localUserGear, userGearValues);
        }
        
        /// <summary>
        /// The record stays in storage with a Deleted timestamp and ShouldSync set, so the uploader
        /// can carry the deletion.
        /// </summary>
        public ServiceResult DeleteUserGear(int userGearId)
        {
            try
            {
                var userGearRequest = _userGearRepository.Get(userGearId);
                if (userGearRequest.Failure)
                {
                    return ServiceResult<string>.IsFailure(userGearRequest);
                }

                LocalStorage.Models.UserGear.UserGear userGear = userGearRequest.Payload;
                // One captured instant feeds both the tick values and the millisecond strings, so
                // LastUpdated and Deleted agree exactly.
                DateTimeOffset deleted = DateTimeOffset.Now;
                userGear.LastUpdated = deleted.Ticks;
                userGear.LastUpdatedDto = deleted.ToStringWithMs();
                userGear.Deleted = deleted.Ticks;
                userGear.DeletedDto = deleted.ToStringWithMs();
                userGear.ShouldSync = true;

                // The id is queued for upload only after the update succeeds, so a failed save
                // leaves nothing queued for this record.
                var r = _userGearRepository.Update(userGear);
                if (r.Success)
                {
                    _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), userGear.Id);
                }

                return r;
            }
            catch (Exception e)
            {
                string message = $"Failed to {nameof(DeleteUserGear)}.  {e.Message}";
                LoggingService.LogException(e, message);
                return ServiceResult.IsFailure(message);
            }
        }

        /// <summary>
        /// Counts by loading every record of this gear type and then fetching each record's gear
        /// family one at a time to compare its BrandId. For example, families with BrandId 5, 5 and
        /// 7 and a brandId of 5 give 2. A failure in any single family lookup stops the count.
        /// </summary>
        public ServiceResult<int> CountForBrand(long brandId)
        {
            var userGearsRequest = _userGearRepository.GetAll((long)GearType);
            if (userGearsRequest.Failure)
            {
                return ServiceResult<int>.IsFailure(userGearsRequest);
            }

            int count = 0;
            foreach (var userGear in userGearsRequest.Payload)
            {
                var gearFamilyRequest = _gearFamilyRepository.Get(userGear.GearFamilyId);
                if (gearFamilyRequest.Failure)
                {
                    return ServiceResult<int>.IsFailure(gearFamilyRequest);
                }

                if (gearFamilyRequest.Payload.BrandId == brandId)
                {
                    count += 1;
                }

            }

            return ServiceResult<int>.IsSuccess(count);
        }
    }
}
