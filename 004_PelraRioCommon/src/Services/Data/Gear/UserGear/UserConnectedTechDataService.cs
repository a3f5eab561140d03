/*
 * Loads, saves and auto-creates connected devices owned by the current user. ExpandUserGear turns
 * a stored gear row and its property values into a UserConnectedTech, resolving the gear family
 * together with its brand, type and category. SaveUserConnectedTech updates or inserts the shared
 * gear row, writes the custom model property, then queues the row for upload.
 * CreateUserConnectedTech works without an incoming domain object. For one of three supported
 * device types, it builds and inserts the row from the matching gear family and the device
 * address, queues it, and returns what Get yields for the new Id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Extensions;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.UserGear;
using Nito.AsyncEx;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public class UserConnectedTechDataService : BaseUserGearDataService<UserConnectedTech>
    {
        protected override JalvoTro.Shared.Enums.GearType GearType => JalvoTro.Shared.Enums.GearType.ConnectedTech;

        /// <summary>
        /// Each lookup returns its failure at once, so later lookups are skipped. The brand is
        /// fetched here, which the bait and fly services do not do.
        /// </summary>
        protected override ServiceResult<UserConnectedTech> ExpandUserGear(LocalStorage.Models.UserGear.UserGear userGear, UserGearPropertyValue[] propertyValues)
        {
            var gearFamilyResult = _gearFamilyRepository.Get(userGear.GearFamilyId);
            if (gearFamilyResult.Failure)
                return ServiceResult<UserConnectedTech>.IsFailure(gearFamilyResult);

            var gearFamily = gearFamilyResult.Payload;

            var brandResult = GetBrand(gearFamily.BrandId);
            if (brandResult.Failure)
                return ServiceResult<UserConnectedTech>.IsFailure(brandResult);

            var gearTypeResult = GetGearType(gearFamily.GearTypeId);
            if (gearTypeResult.Failure)
                return ServiceResult<UserConnectedTech>.IsFailure(gearTypeResult);

            var gearCategoryResult = GetGearCategory(gearFamily.GearCategoryId);
            if (gearCategoryResult.Failure) 
                return ServiceResult<UserConnectedTech>.IsFailure(gearCategoryResult);

            var domainGearFamily = gearFamily.ToDomain(brandResult.Payload, gearTypeResult.Payload, gearCategoryResult.Payload);

            UserConnectedTech userConnectedTech = userGear.ToDomainUserConnectedTech(propertyValues, domainGearFamily);
            return ServiceResult<UserConnectedTech>.IsSuccess(userConnectedTech);
        }

        /// <summary>
        /// Follows the same path as the bait and fly saves: an Id means read and update, no Id
        /// means insert and take the new Id. Only the custom model is stored as a property, and the
        /// returned object is the one passed in.
        /// </summary>
        public ServiceResult<UserConnectedTech> SaveUserConnectedTech(UserConnectedTech userConnectedTech)
        {
            try
            {
                LocalStorage.Models.UserGear.UserGear dataUserGear;

                // Update the object in the DB.
                if (userConnectedTech.Id.HasValue)
                {
                    var userGearResult = _userGearRepository.Get(userConnectedTech.Id.Value);
                    if (userGearResult.Failure)
                        return ServiceResult<UserConnectedTech>.IsFailure(userGearResult);

                    dataUserGear = userGearResult.Payload;

                    userConnectedTech.UpdateCommonValues(dataUserGear);

                    var userGearUpdate = _userGearRepository.Update(dataUserGear);

                    if (userGearUpdate.Failure)
                        return ServiceResult<UserConnectedTech>.IsFailure(userGearUpdate);
                }
                // Insert new UserConnectedTech object
                else
                {
                    // This single value sets both Created and, through UpdateCommonValues,
                    // LastUpdated.
                    var now = DateTimeOffset.Now;
                    dataUserGear = new LocalStorage.Models.UserGear.UserGear
                    {
                        UserId = LoginManager.UserId,
                        Created = now.Ticks,
                        CreatedDto = now.ToStringWithMs()
                    };

                    userConnectedTech.UpdateCommonValues(dataUserGear, now);
                    
                    var userGear = _userGearRepository.Insert(dataUserGear);

                    if (userGear.Failure)
                        return ServiceResult<UserConnectedTech>.IsFailure(userGear);

                    userConnectedTech.Id = userGear.Payload;
                }

                var saveProps = SaveProperties(userConnectedTech);

                if (saveProps.Failure)
                    return ServiceResult<UserConnectedTech>.IsFailure(saveProps);

                // Not reached when the row or property write fails, so failed saves are not
                // queued.
                _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), dataUserGear.Id);

                return ServiceResult<UserConnectedTech>.IsSuccess(userConnectedTech);
            }
            catch (Exception ex)
            {
                var msg = $"UserConnectedTechDataService.SaveUserConnectedTech | {ex.Message}";
                LoggingService.LogException(ex, msg);
                return ServiceResult<UserConnectedTech>.IsFailure(msg);
            }
        }

        /// <summary>
        /// The null-conditional check makes a null argument return a failure rather than throw.
        /// </summary>
        ServiceResult SaveProperties(UserConnectedTech userConnectedTech)
        {
            if (userConnectedTech?.Id == null)
            {
                return ServiceResult.IsFailure("ID cannot be null");
            }

            var userGearId = userConnectedTech.Id.Value;

            // Stored under Common.CustomModel, the same key the fly service uses for its custom
            // fly text.
            var result = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomModel", userConnectedTech.CustomModel);

            return result;
        }

        /// <summary>
        /// Only these three device types can go through CreateUserConnectedTech; any other value
        /// gets a failure naming the type.
        /// </summary>
        ConnectedDeviceTypeEnum[] _creatableUserConnectedDeviceTypes { get; } = new[]
        {
            ConnectedDeviceTypeEnum.Bullseye,
            ConnectedDeviceTypeEnum.BullseyePro,
            ConnectedDeviceTypeEnum.RalvitorBullseye
        };

        /// <summary>
        /// Auto creates a UserConnectedTech and links required GearFamily.
        /// </summary>
        public ServiceResult<UserConnectedTech> CreateUserConnectedTech(ConnectedDeviceTypeEnum connectedDeviceType, string macAddress)
        {
            var isCreatable = _creatableUserConnectedDeviceTypes.Contains(connectedDeviceType);
            if (!isCreatable)
            {
                return ServiceResult<UserConnectedTech>.IsFailure($"Unsupported device type {connectedDeviceType}");
            }

            // Get the gearFamily record
            var gearFamilyResult = _gearFamilyRepository.GetForConnectedDeviceType(connectedDeviceType);
            if (gearFamilyResult.Failure)
            {
                return ServiceResult<UserConnectedTech>.IsFailure($"Failed to fetch GearFamily: {gearFamilyResult.FailureMessage}");
            }

            var gearFamily = gearFamilyResult.Payload;

            // Setup the user gear object
            var now = DateTimeOffset.Now;
            // Filled in directly rather than through UpdateCommonValues, so ImageUrl, Notes and
            // GearItemId are not set here. LastUpdated equals Created, and ShouldSync is set on
            // the new row. The address is upper-cased like in the shared copy helpers; a null
            // address leaves DeviceId null.
            var userGear = new LocalStorage.Models.UserGear.UserGear
            {
                Created = now.Ticks,
                CreatedDto = now.ToStringWithMs(),
                DeviceId = macAddress?.ToUpper()!,
                GearFamilyId = gearFamily.Id,
                LastUpdated = now.Ticks,
                LastUpdatedDto = now.ToStringWithMs(),
                ShouldSync = true,
                UserId = LoginManager.UserId
            };

            // Insert the UG
            var insertResult = _userGearRepository.Insert(userGear);
            if (insertResult.Failure)
            {
                var msg = $"Failed to insert new usergear: {insertResult.FailureMessage}";
                // Insert failures are logged through the nested exception type, which carries only
                // the message, before the failure is returned.
                LoggingService.LogException(new UserConnectedTechDataServiceException(msg));
                return ServiceResult<UserConnectedTech>.IsFailure(msg);
            }

            // Queue upload
            _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), insertResult.Payload).Ignore();

            // Get userConnectedTech
            return Get(insertResult.Payload);
        }
        
        /// <summary>
        /// Private exception type that gives this service's log entries a distinct type; only the
        /// message-only constructor is used in this class.
        /// </summary>
        class UserConnectedTechDataServiceException : Exception
        {
            public UserConnectedTechDataServiceException(string message) : base(message) {}
            public UserConnectedTechDataServiceException(string message, Exception innerException) : base(message, innerException) {}
        }
    }

    public static class UserConnectedTechDataExtensions
    {
        /// <summary>
        /// Returns null for a null row. PropVal looks up Common.CustomModel with SingleOrDefault: a
        /// missing key gives null, and two values with that key throw instead of one being picked.
        /// </summary>
        public static UserConnectedTech? ToDomainUserConnectedTech(this LocalStorage.Models.UserGear.UserGear dataUserConnectedTech, IEnumerable<UserGearPropertyValue> propertyValues, GearFamily gearFamily)
        {
            if (dataUserConnectedTech == null) return null;

            var userConnectedTech = new UserConnectedTech();
            dataUserConnectedTech.CopyCommonValues(userConnectedTech, gearFamily);
            userConnectedTech.CustomModel = propertyValues.PropVal("Common.CustomModel");

            return userConnectedTech;
        }
    }
}
