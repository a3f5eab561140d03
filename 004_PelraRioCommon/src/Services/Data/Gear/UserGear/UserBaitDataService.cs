/*
 * Loads and saves bait gear owned by the current user. Saving writes the shared gear row first. If
 * the bait already has an Id the existing row is updated; otherwise a new row is inserted and its
 * Id is stored on the bait. The bait's size properties are then written against that Id, and the
 * row is finally queued for upload. ExpandUserGear goes the other way: it turns a stored row and
 * its property values into a UserBait by looking up the gear family, category and type.
 */
using System;
using MoreLinq;
using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.UserGear;
using JalvoTro.Shared.Enums;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public class UserBaitDataService : BaseUserGearDataService<UserBait>, IUserGearDataService<UserBait>
    {
        /// <summary>
        /// Bait's value for the base GearType member; the fly and connected tech services override
        /// it with their own types.
        /// </summary>
        protected override JalvoTro.Shared.Enums.GearType GearType => JalvoTro.Shared.Enums.GearType.Bait;

        /// <summary>
        /// Returns the same UserBait instance that was passed in, with Id filled in after an
        /// insert. Each step returns the first failure it meets. So a failed property write returns
        /// failure with the row already saved and nothing queued for upload.
        /// </summary>
        public ServiceResult<UserBait> SaveUserBait(UserBait userBait)
        {
            try
            {
                LocalStorage.Models.UserGear.UserGear dataUserGear;

                // Update the object in the DB.
                if (userBait.Id.HasValue)
                {
                    var userGearResult = _userGearRepository.Get(userBait.Id.Value);

                    if (userGearResult.Failure)
                        return ServiceResult<UserBait>.IsFailure(userGearResult);

                    dataUserGear = userGearResult.Payload;

                    userBait.UpdateCommonValues(dataUserGear);

                    var gearUpdate = _userGearRepository.Update(dataUserGear);

                    if (gearUpdate.Failure)
                        return ServiceResult<UserBait>.IsFailure(gearUpdate);
                }
                // Insert new Gear object
                else
                {
                    // One timestamp feeds Created here and LastUpdated through UpdateCommonValues,
                    // so a new row starts with both equal.
                    var now = DateTimeOffset.Now;
                    dataUserGear = new LocalStorage.Models.UserGear.UserGear
                    {
                        UserId = LoginManager.UserId,
                        Created = now.Ticks,
                        CreatedDto = now.ToStringWithMs()
                    };

                    userBait.UpdateCommonValues(dataUserGear, now);
                    var userGear = _userGearRepository.Insert(dataUserGear);

                    if (userGear.Failure)
                        return ServiceResult<UserBait>.IsFailure(userGear);

                    // SaveProperties refuses a bait without an Id, so the new Id must be set
                    // before the properties are written.
                    userBait.Id = userGear.Payload;
                }

                var saveProps = SaveProperties(userBait);

                if (saveProps.Failure)
                    return ServiceResult<UserBait>.IsFailure(saveProps);

                // Reached only after both the row and its properties are written.
                _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), dataUserGear.Id);

                return ServiceResult<UserBait>.IsSuccess(userBait);
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown; they are logged and returned as a failure whose
                // message starts with the class and method name.
                var msg = $"UserBaitDataService.SaveUserBait | {ex.Message}";
                LoggingService.LogException(ex, msg);
                return ServiceResult<UserBait>.IsFailure(msg);
            }
        }

        /// <summary>
        /// Writes Length under Bait.Size and then UnitOfMeasurement under Bait.SizeUnit. If the
        /// size write fails, the unit is not written.
        /// </summary>
        ServiceResult SaveProperties(UserBait userBait)
        {
            if (!userBait.Id.HasValue)
            {
                return ServiceResult.IsFailure("ID cannot be null");
            }

            var userGearId = userBait.Id.Value;

            var sizeProp = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Bait.Size", userBait.Length);
            if (sizeProp.Failure)
                return ServiceResult.IsFailure(sizeProp);

            var sizeUomProp = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Bait.SizeUnit", userBait.UnitOfMeasurement);
            if (sizeUomProp.Failure)
                return ServiceResult.IsFailure(sizeUomProp);

            return ServiceResult.IsSuccess();
        }

        protected override ServiceResult<UserBait> ExpandUserGear(LocalStorage.Models.UserGear.UserGear dataUserBait, UserGearPropertyValue[] dataPropertyValues)
        {
            var gearFamilyResult = _gearFamilyRepository.Get(dataUserBait.GearFamilyId);
            if (gearFamilyResult.Failure)
                return ServiceResult<UserBait>.IsFailure(gearFamilyResult);

            var gearFamily = gearFamilyResult.Payload;

            var gearCategoryResult = GetGearCategory(gearFamily.GearCategoryId);
            if (gearCategoryResult.Failure)
                return ServiceResult<UserBait>.IsFailure(gearCategoryResult);

            var gearCategory = gearCategoryResult.Payload;

            var gearTypeResult = GetGearType(gearFamily.GearTypeId);
            if (gearTypeResult.Failure)
                return ServiceResult<UserBait>.IsFailure(gearTypeResult);

            // No brand is looked up for bait, unlike the connected tech service; the category is
            // handed over through SafeYield.
            var bait = gearFamily.ToDomainBait(gearTypeResult.Payload, gearCategory.SafeYield());

            UserBait userBait = dataUserBait.ToDomain(dataPropertyValues, bait);
            return ServiceResult<UserBait>.IsSuccess(userBait);
        }
    }
}
