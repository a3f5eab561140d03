/*
 * Saves a user's reel and rebuilds one from storage. SaveUserReel either updates the stored gear
 * row or inserts a new one. It then writes the reel-specific values as separate named properties
 * against that row's Id, and finally queues the row for upload. ExpandUserGear goes the other way:
 * it loads the reel's gear family, resolves its brand, category and type, and combines them with
 * the stored property values into a domain reel.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Models.UserGear;
using System;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    using UserGear = PelraRio.LocalStorage.Models.UserGear.UserGear;
using GearType = JalvoTro.Shared.Enums.GearType;

    public class UserReelDataService : BaseUserGearDataService<Domain.UserGear.UserReel>, IUserGearDataService<Domain.UserGear.UserReel>
    {
        protected override GearType GearType => GearType.Reel;
        public ServiceResult<int> SaveUserReel(Domain.UserGear.UserReel userReel)
        {
            try
            {
                UserGear userGear;
                // A reel with an Id is treated as existing, so its stored row is loaded and
                // changed in place rather than inserted again.
                if (userReel.Id.HasValue)
                {
                    var getResult = _userGearRepository.Get(userReel.Id.Value);
                    if (getResult.Failure) return ServiceResult<int>.IsFailure(getResult);
                    userGear = getResult.Payload;

                    // Common values are copied onto the loaded row before Update, so the update
                    // writes the caller's current values.
                    userReel.UpdateCommonValues(userGear);
                    var updateResult = _userGearRepository.Update(userGear);
                    if (updateResult.Failure) return ServiceResult<int>.IsFailure(updateResult);
                }
                else
                {
                    // One timestamp feeds the ticks, the string form and UpdateCommonValues, so
                    // all the creation fields on a new row agree.
                    var time = DateTimeOffset.Now;
                    userGear = new UserGear
                    {
                        UserId = LoginManager.UserId,
                        Created = time.Ticks,
                        CreatedDto = time.ToStringWithMs()
                    };

                    userReel.UpdateCommonValues(userGear, time);
                    var insertResult = _userGearRepository.Insert(userGear);
                    if (insertResult.Failure) return ServiceResult<int>.IsFailure(insertResult);
                    // The new Id is written back onto the domain reel because SaveProperties keys
                    // every property by it and fails when it is null.
                    userReel.Id = insertResult.Payload;
                }
                // Properties are written only after the row exists. If a write fails, the row
                // insert or update above stays in place.
                var saveResult = SaveProperties(userReel);
                if (saveResult.Failure) return ServiceResult<int>.IsFailure(saveResult);
                // The upload is queued only after the row and all four properties succeed; any
                // earlier failure returns before this line.
                _uploader.Enqueue(typeof(UserGear), userGear.Id, null);
                return ServiceResult<int>.IsSuccess(userGear.Id);
            }
            catch (Exception ex)
            {
                // The message is prefixed with class and method, for example
                // "UserReelDataService.SaveUserReel | <error>", and the same text is logged and
                // returned.
                var msg = $"{nameof(UserReelDataService)}.{nameof(SaveUserReel)} | {ex.Message}";
                LoggingService.LogException(ex, msg);
                return ServiceResult<int>.IsFailure(msg);
            }
        }
        private ServiceResult SaveProperties(Domain.UserGear.UserReel domainUserReel)
        {
            if (domainUserReel?.Id == null)
            {
                return ServiceResult.IsFailure("ID cannot be null");
            }
            var userGearId = domainUserReel.Id.Value;
            // The four writes run in order and stop at the first failure. Properties already
            // written are left as they are.
            var modelNumberSavePropertyResult = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Reel.ModelNumber", domainUserReel.ModelNumber);
            if (modelNumberSavePropertyResult.Failure) return ServiceResult.IsFailure(modelNumberSavePropertyResult);
            // A null gear ratio is passed on as a null value instead of a text.
            var gearRatioResult = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Reel.GearRatio", domainUserReel.GearRatio?.ToString());
            if (gearRatioResult.Failure) return ServiceResult.IsFailure(gearRatioResult);
            // CustomReel is stored under the shared "Common.CustomModel" key, not under a "Reel."
            // key.
            var customModelSavePropertyResult = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomModel", domainUserReel.CustomReel);
            if (customModelSavePropertyResult.Failure) return ServiceResult.IsFailure(customModelSavePropertyResult);
            var customBrandSavePropertyResult = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomBrand", domainUserReel.CustomBrand);
            if (customBrandSavePropertyResult.Failure) return ServiceResult.IsFailure(customBrandSavePropertyResult);
            return ServiceResult.IsSuccess();
        }
        protected override ServiceResult<Domain.UserGear.UserReel> ExpandUserGear(UserGear dataUserReel, UserGearPropertyValue[] propertyValues)
        {
            // Each lookup depends on the gear family, so the family is loaded first. The first
            // failing lookup is returned unchanged.
            var gearFamilyResult = _gearFamilyRepository.Get(dataUserReel.GearFamilyId);
            if (gearFamilyResult.Failure) return ServiceResult<Domain.UserGear.UserReel>.IsFailure(gearFamilyResult);
            var gearFamily = gearFamilyResult.Payload;
            
            var brandResult = GetBrand(gearFamily.BrandId);
            if (brandResult.Failure) return ServiceResult<Domain.UserGear.UserReel>.IsFailure(brandResult);
            var brand = brandResult.Payload;

            var gearCategoryResult = GetGearCategory(gearFamily.GearCategoryId);
            if (gearCategoryResult.Failure) return ServiceResult<Domain.UserGear.UserReel>.IsFailure(gearCategoryResult);
            var gearCategory = gearCategoryResult.Payload;
            
            var gearTypeResult = GetGearType(gearFamily.GearTypeId);
            if (gearTypeResult.Failure) return ServiceResult<Domain.UserGear.UserReel>.IsFailure(gearTypeResult);

            // The catalogue reel is built first because the user reel is built around it together
            // with the stored property values.
            var domainReel = gearFamily.ToDomainReel(brand, gearTypeResult.Payload, gearCategory);
            var domainUserReel = dataUserReel.ToDomain(propertyValues, domainReel);
            return ServiceResult<Domain.UserGear.UserReel>.IsSuccess(domainUserReel);
        }
    }
}
