using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.UserGear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using MvvmCross;
using Microsoft.AppCenter.Crashes;
using Exception = System.Exception;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public static class UserRodDataExtensions
    {
        /// <summary>
        /// Finds the catalog rod whose Id equals the row's GearFamilyId and maps with it. First
        /// throws InvalidOperationException when no rod matches, so rods must contain the row's
        /// family.
        /// </summary>
        public static UserRod ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserRod, IEnumerable<UserGearPropertyValue> propertyValues, IEnumerable<Rod> rods)
        {
            var domainRod = rods.First(r => r.Id == dataUserRod.GearFamilyId);
            return ToDomain(dataUserRod, propertyValues, domainRod);
        }

        /// <summary>
        /// Returns null for a null row; otherwise common gear fields come from CopyCommonValues and
        /// rod fields from the properties. Power and Action are stored as the enum's integer value
        /// and cast back here, so an integer that names no enum member still comes through as that
        /// number.
        /// </summary>
        public static UserRod? ToDomain(this LocalStorage.Models.UserGear.UserGear? dataUserRod, IEnumerable<UserGearPropertyValue> propertyValues, Rod? domainRod)
        {
            if (dataUserRod is null)
            {
                return null;
            }
            var userRod = new UserRod();

            dataUserRod.CopyCommonValues(userRod, domainRod);

            // A null device id stays null through the ?. operator instead of throwing.
            userRod.DeviceId = dataUserRod.DeviceId?.ToUpper();
            userRod.Power = (RodPower?) propertyValues.PropValAsInt("Rod.Power");
            userRod.Action = (RodAction?) propertyValues.PropValAsInt("Rod.Action");
            userRod.FlyRodWeight = propertyValues.PropValAsInt("Rod.Fly.Weight");
            userRod.LengthInches = propertyValues.PropValAsInt("Rod.LengthInches");
            userRod.CustomRod = propertyValues.PropVal("Common.CustomModel");
            userRod.CustomBrand = propertyValues.PropVal("Common.CustomBrand");
            return userRod;
        }
    }
    
    public class UserRodDataService : BaseUserGearDataService<UserRod>, IUserGearDataService<UserRod>
    {
        protected override GearType GearType => GearType.Rod;
        
        /// <summary>
        /// Resolved from the MvvmCross IoC container when this service is constructed, so
        /// RodDataService must already be registered; it supplies the catalog rod for
        /// ExpandUserGear.
        /// </summary>
        protected readonly RodDataService _rodDataService = Mvx.IoCProvider.Resolve<RodDataService>();

        /// <summary>
        /// Returns the gear row's Id on success. An existing rod is loaded, overwritten with the
        /// domain's common values and updated; a new one is inserted with owner and creation time,
        /// and the inserted Id is written back onto userRod before properties are saved, because
        /// SaveProperties rejects a rod without an Id. Exceptions are logged and returned as a
        /// failure whose message starts with the class and method name.
        /// </summary>
        public ServiceResult<int> SaveUserRod(UserRod userRod)
        {
            
            try
            {
                // update existing user gear
                LocalStorage.Models.UserGear.UserGear dataUserRod;
                if (userRod.Id.HasValue)
                {
                    // fetch model object to update
                    var existingUserRodResult = _userGearRepository.Get(userRod.Id.Value);
                    if (existingUserRodResult.Failure)
                    {
                        return ServiceResult<int>.IsFailure(existingUserRodResult.FailureMessage);
                    }
                    dataUserRod = existingUserRodResult.Payload;
                    
                    // update model object from domain object
                    userRod.UpdateCommonValues(dataUserRod);

                    var updateResult = _userGearRepository.Update(dataUserRod);
                    if (updateResult.Failure)
                    {
                        return ServiceResult<int>.IsFailure(updateResult.FailureMessage);
                    }
                }
                // Or create new if doesn't already exist
                else
                {
                    // One timestamp feeds Created as ticks, CreatedDto as text and
                    // UpdateCommonValues, so all of them carry the same instant.
                    var now = DateTimeOffset.Now;
                    
                    // setup model object to insert with internal values and some from domain
                    dataUserRod = new LocalStorage.Models.UserGear.UserGear
                                  {
                                      UserId = LoginManager.UserId,
                                      Created = now.Ticks,
                                      CreatedDto = now.ToStringWithMs()
                                  };
                    userRod.UpdateCommonValues(dataUserRod, now);
                    
                    var insertResult = _userGearRepository.Insert(dataUserRod);
                    if (insertResult.Failure)
                    {
                        return ServiceResult<int>.IsFailure(insertResult);
                    }
                    
                    userRod.Id = insertResult.Payload;
                }
                
                // save our properties
                var propResult = SaveProperties(userRod);
                // A property failure returns here after the gear row was already inserted or
                // updated, and that row is not queued for upload.
                if (propResult.Failure)
                {
                    return ServiceResult<int>.IsFailure(propResult);
                }
                // Upload is queued only once the row and all six properties were written.
                _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), dataUserRod.Id);
                return ServiceResult<int>.IsSuccess(dataUserRod.Id);
            }
            catch (Exception e)
            {
                var msg = "UserRodDataService.SaveUserRod | " + e.Message;
                LoggingService.LogException(e, msg);
                return ServiceResult<int>.IsFailure(msg);
            }
            
        }

        /// <summary>
        /// Looks up the gear row for the device id and expands it with the one-argument
        /// ExpandUserGear; repository failures are passed through and exceptions are logged with
        /// the device id in the message.
        /// </summary>
        public ServiceResult<UserRod> GetByDeviceId(string deviceMacAddress)
        {
            try
            {
                var gearResult = _userGearRepository.GetByDeviceId(deviceMacAddress);
                if (gearResult.Failure)
                {
                    return ServiceResult<UserRod>.IsFailure(gearResult);
                }

                return ExpandUserGear(gearResult.Payload)!;
            }
            catch (Exception e)
            {
                var msg = $"Failed to GetByDeviceId. {e.Message} for {deviceMacAddress}";
                LoggingService.LogException(e, msg);
                return ServiceResult<UserRod>.IsFailure(msg);
            }
            
            
        }

        /// <summary>
        /// Writes the six rod properties one at a time and stops at the first failure, leaving
        /// properties already written in place.
        /// </summary>
        private ServiceResult SaveProperties(UserRod domainUserRod)
        {
            if (domainUserRod is null || !domainUserRod.Id.HasValue)
            {
                return ServiceResult.IsFailure("ID cannot be null");
            }

            var id = domainUserRod.Id.Value;

            // Null values are written as null.
            var flyWeightResult = _userGearPropertyRepository.SetPropertyForUserGear(id, "Rod.Fly.Weight",
                                                                                 domainUserRod.FlyRodWeight
                                                                                              ?.ToString());
            if (flyWeightResult.Failure)
            {
                return ServiceResult.IsFailure(flyWeightResult);
            }
            var lengthResult = _userGearPropertyRepository.SetPropertyForUserGear(id, "Rod.LengthInches", domainUserRod.LengthInches?.ToString());
            if (lengthResult.Failure)
            {
                return ServiceResult.IsFailure(lengthResult);
            }
            var actionResult =
                _userGearPropertyRepository.SetPropertyForUserGear(id, "Rod.Action",
                                                                   ((int?)domainUserRod.Action).ToString());
            if (actionResult.Failure)
            {
                return ServiceResult.IsFailure(actionResult);
            }
            
            
            var powerResult =
                _userGearPropertyRepository.SetPropertyForUserGear(id, "Rod.Power",
                                                                   ((int?)domainUserRod.Power).ToString());
            if (powerResult.Failure)
            {
                return ServiceResult.IsFailure(powerResult);
            }

            var customModelResult = _userGearPropertyRepository.SetPropertyForUserGear(id,
                                                                                       "Common.CustomModel",
                                                                                       domainUserRod.CustomRod);
            if (customModelResult.Failure)
            {
                return ServiceResult.IsFailure(customModelResult);
            }
            
            var customBrand = _userGearPropertyRepository.SetPropertyForUserGear(id,
                                                                                 "Common.CustomBrand",
                                                                                 domainUserRod.CustomBrand);
            if (customBrand.Failure)
            {
                return ServiceResult.IsFailure(customBrand);
            }
            
            return ServiceResult.IsSuccess();
        }

        protected override ServiceResult<UserRod> ExpandUserGear(LocalStorage.Models.UserGear.UserGear dataUserRod, UserGearPropertyValue[] propertyValues)
        {
            var rodResult = _rodDataService.Get(dataUserRod.GearFamilyId);
            if (rodResult.Failure)
            {
                return ServiceResult<UserRod>.IsFailure(rodResult.FailureMessage);
            }

            var domainRod = rodResult.Payload;

            var domains = dataUserRod.ToDomain(propertyValues, domainRod);
            
            return ServiceResult<UserRod>.IsSuccess(domains);
        }
    }
}
