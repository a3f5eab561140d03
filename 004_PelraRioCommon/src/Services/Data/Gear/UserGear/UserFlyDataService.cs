using System;
using System.Collections.Generic;
using MoreLinq;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.UserGear;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public static class UserFlyDataExtensions
    {
        /// <summary>
        /// Returns null for a null row. Size and CustomFly come back as raw strings from PropVal. A
        /// missing key yields null, and a duplicated key throws because PropVal uses
        /// SingleOrDefault.
        /// </summary>
        public static UserFly? ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserFly, IEnumerable<UserGearPropertyValue> propertyValues, Fly domainFly)
        {
            if (dataUserFly == null) return null;

            var userFly = new UserFly();
            dataUserFly.CopyCommonValues(userFly, domainFly);
            userFly.Size = propertyValues.PropVal("Fly.Size");
            // Custom fly text shares the Common.CustomModel key with the connected tech's custom
            // model.
            userFly.CustomFly = propertyValues.PropVal("Common.CustomModel");

            return userFly;
        }
    }

    public class UserFlyDataService : BaseUserGearDataService<UserFly>, IUserGearDataService<UserFly>
    {
        protected override JalvoTro.Shared.Enums.GearType GearType => JalvoTro.Shared.Enums.GearType.Fly;

        protected override ServiceResult<UserFly> ExpandUserGear(LocalStorage.Models.UserGear.UserGear userFly, UserGearPropertyValue[] dataPropertyValues)
        {
            var gearFamilyResult = _gearFamilyRepository.Get(userFly.GearFamilyId);
            // Passes the failure message string rather than the whole result, unlike the other
            // failure returns in this method.
            if (gearFamilyResult.Failure)
                return ServiceResult<UserFly>.IsFailure(gearFamilyResult.FailureMessage!);

            var gearFamily = gearFamilyResult.Payload;

            var gearCategoryResult = GetGearCategory(gearFamily.GearCategoryId);
            if (gearCategoryResult.Failure)
                return ServiceResult<UserFly>.IsFailure(gearCategoryResult);

            var gearCategory = gearCategoryResult.Payload;

            var gearTypeResult = GetGearType(gearFamily.GearTypeId);
            if (gearTypeResult.Failure)
                return ServiceResult<UserFly>.IsFailure(gearTypeResult);

            // No brand is resolved for flies; the category is handed over through SafeYield.
            var fly = gearFamily.ToDomainFly(gearTypeResult.Payload, gearCategory.SafeYield());

            UserFly userFlyDomainModel = userFly.ToDomain(dataPropertyValues, fly);
            return ServiceResult<UserFly>.IsSuccess(userFlyDomainModel);
        }

        /// <summary>
        /// An Id means the existing row is read and updated. No Id means a new row is inserted and
        /// its Id is written back to userFly, because the properties need it. Any failure returns
        /// at once, so a failed property write leaves the row saved but not queued. Exceptions are
        /// logged and returned as a failure.
        /// </summary>
        public ServiceResult<UserFly> SaveUserFly(UserFly userFly)
        {
            try
            {
                LocalStorage.Models.UserGear.UserGear dataUserGear;

                // Update the object in the DB.
                if (userFly.Id.HasValue)
                {
                    var userGearResult = _userGearRepository.Get(userFly.Id.Value);
                    if (userGearResult.Failure)
                        return ServiceResult<UserFly>.IsFailure(userGearResult);

                    dataUserGear = userGearResult.Payload;

                    userFly.UpdateCommonValues(dataUserGear);

                    var userGearUpdate = _userGearRepository.Update(dataUserGear);

                    if (userGearUpdate.Failure)
                        return ServiceResult<UserFly>.IsFailure(userGearUpdate);
                }
                // Insert new UserFly object
                else
                {
                    // Shared by Created and LastUpdated, so a new row starts with the two equal.
                    var now = DateTimeOffset.Now;
                    dataUserGear = new LocalStorage.Models.UserGear.UserGear
                    {
                        UserId = LoginManager.UserId,
                        Created = now.Ticks,
                        CreatedDto = now.ToStringWithMs()
                    };

                    userFly.UpdateCommonValues(dataUserGear, now);
                    
                    var userGear = _userGearRepository.Insert(dataUserGear);

                    if (userGear.Failure)
                        return ServiceResult<UserFly>.IsFailure(userGear);

                    userFly.Id = userGear.Payload;
                }

                var saveProps = SaveProperties(userFly);

                if (saveProps.Failure)
                    return ServiceResult<UserFly>.IsFailure(saveProps);

                // Queued only once the row and both properties are written.
                _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), dataUserGear.Id);

                return ServiceResult<UserFly>.IsSuccess(userFly);
            }
            catch (Exception ex)
            {
                var msg = $"UserFlyDataService.SaveUserFly | {ex.Message}";
                LoggingService.LogException(ex, msg);
                return ServiceResult<UserFly>.IsFailure(msg);
            }
        }

        /// <summary>
        /// Writes Fly.Size, then Common.CustomModel, stopping at the first failure. A null fly or a
        /// missing Id returns failure without writing anything.
        /// </summary>
        ServiceResult SaveProperties(UserFly userFly)
        {
            if (userFly?.Id == null)
            {
                return ServiceResult.IsFailure("ID cannot be null");
            }

            var userGearId = userFly.Id.Value;

            var sizeProp = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Fly.Size", userFly.Size);
            if (sizeProp.Failure)
                return ServiceResult.IsFailure(sizeProp);

            var customFlyProp = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomModel", userFly.CustomFly);
            if (customFlyProp.Failure)
                return ServiceResult.IsFailure(customFlyProp);

            return ServiceResult.IsSuccess();
        }
    }
}
