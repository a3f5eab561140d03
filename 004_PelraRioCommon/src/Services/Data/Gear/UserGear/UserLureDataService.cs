using System;
using System.Linq;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Models.UserGear;
using JalvoTro.Shared.Enums;
using PelraRio.LocalStorage.Repository.Gear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using Brand = PelraRio.Domain.Gear.Brand;
using Color = PelraRio.Domain.Gear.Color;
using GearCategory = PelraRio.Domain.Gear.GearCategory;
using GearItem = PelraRio.Domain.Gear.GearItem;
using GearType = PelraRio.Domain.Gear.GearType;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public class UserLureDataService : BaseUserGearDataService<UserLure>, IUserGearDataService<UserLure>
    {
        /// <summary>
        /// The fully qualified enum is needed because the GearType alias in this file points at the
        /// domain type.
        /// </summary>
        protected override JalvoTro.Shared.Enums.GearType GearType => JalvoTro.Shared.Enums.GearType.Lure;



        /// <summary>
        /// The lure family is assembled here piece by piece from repository lookups, in the order
        /// family, brand, category, type, and any failure stops the expansion.
        /// </summary>
        protected override ServiceResult<UserLure> ExpandUserGear(LocalStorage.Models.UserGear.UserGear dataUserLure, UserGearPropertyValue[] propertyValues)
        {
            var gearFamily = _gearFamilyRepository.Get(dataUserLure.GearFamilyId);
            if (gearFamily.Failure) return ServiceResult<UserLure>.IsFailure(gearFamily);
            var familyResult = gearFamily.Payload;
            var brand = GetBrand(familyResult.BrandId);
            if (brand.Failure) return ServiceResult<UserLure>.IsFailure(brand);
            var domainBrand = brand.Payload;
            var gearCategory = GetGearCategory(familyResult.GearCategoryId);
            if (gearCategory.Failure) return ServiceResult<UserLure>.IsFailure(gearCategory);
            var domainCategory = gearCategory.Payload;
            var gearType = GetGearType(familyResult.GearTypeId);
            if (gearType.Failure) return ServiceResult<UserLure>.IsFailure(gearType);

            // gearFamily.Payload is the same object as familyResult.
            var domainLure = gearFamily.Payload.ToDomainLure(domainBrand, gearType.Payload, domainCategory);

            var colors = _colorRepository.GetAll();
            if (colors.Failure) return ServiceResult<UserLure>.IsFailure(colors);
            var domainColors = colors.Payload.Select(p => p.ToDomain()).ToArray();

            // The lure color is optional. It stays null when the record has no GearItemId.
            GearItem domainLureColor = null;
            if (dataUserLure.GearItemId != null)
            {
                var lureColor = _gearItemRepository.Get(dataUserLure.GearItemId.Value);
                if (lureColor.Failure) return ServiceResult<UserLure>.IsFailure(lureColor);
                var lureColorProperties = _gearItemPropertyRepository.GetPropertiesForGearItem(dataUserLure.GearItemId.Value);
                if (lureColorProperties.Failure) return ServiceResult<UserLure>.IsFailure(lureColorProperties);
                domainLureColor = lureColor.Payload.ToDomain(lureColorProperties.Payload);
            }

            // Because domainLureColor is declared as GearItem, this call binds to the overload
            // that takes a single lure color, not the one that searches a collection.
            return ServiceResult<UserLure>.IsSuccess(dataUserLure.ToDomain(propertyValues, domainLure, domainColors, domainLureColor));
        }

        #region Object Functions

        /// <summary>
        /// Unlike SaveUserLine, this returns the saved UserLure itself, with its Id set for a new
        /// lure.
        /// </summary>
        public ServiceResult<UserLure> SaveUserLure(UserLure userLure)
        {
            try
            {
                LocalStorage.Models.UserGear.UserGear dataUserGear;

                if (userLure.Id.HasValue)
                {
                    // For an existing lure, the stored row is reloaded so record fields absent
                    // from the domain object keep their stored values.
                    var get = _userGearRepository.Get(userLure.Id.Value);
                    if (get.Failure) return ServiceResult<UserLure>.IsFailure(get);
                    dataUserGear = get.Payload;

                    userLure.UpdateCommonValues(dataUserGear);

                    var updated = _userGearRepository.Update(dataUserGear);
                    if (updated.Failure) return ServiceResult<UserLure>.IsFailure(updated);
                }
                else
                {
                    // The same timestamp supplies Created ticks, CreatedDto text and
                    // UpdateCommonValues, so they stay consistent.
                    var dateTime = DateTimeOffset.Now;

                    dataUserGear = new LocalStorage.Models.UserGear.UserGear
                    {
                        UserId = LoginManager.UserId,
                        Created = dateTime.Ticks,
                        CreatedDto = dateTime.ToStringWithMs()
                    };

                    userLure.UpdateCommonValues(dataUserGear, dateTime);

                    var inserted = _userGearRepository.Insert(dataUserGear);
                    if (inserted.Failure) return ServiceResult<UserLure>.IsFailure(inserted);

                    // The id from the insert is written back onto the caller's object, and
                    // SaveProperties needs it.
                    userLure.Id = inserted.Payload;
                }

                // A property failure is reported although the row itself has already been saved.
                var savedSuccessful = SaveProperties(userLure);
                if (savedSuccessful.Failure) return ServiceResult<UserLure>.IsFailure(savedSuccessful);

                // The row is queued for upload only after the row and every property write have
                // succeeded.
                _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), dataUserGear.Id);

                return ServiceResult<UserLure>.IsSuccess(userLure);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into a failure result prefixed with the method
                // name.
                var message = $"UserLureDataService.SaveUserLure | {ex.Message}";
                LoggingService.LogException(ex, message);
                return ServiceResult<UserLure>.IsFailure(message);
            }
        }

        private ServiceResult SaveProperties(UserLure domainUserLure)
        {
            // Rejects both a null lure and a lure that has not been saved yet.
            if (domainUserLure == null || domainUserLure.Id == null) return ServiceResult.IsFailure("ID cannot be null");
            var userGearId = domainUserLure.Id.Value;
            // Colors are stored as their Id text, and a null color stores null. The seven writes
            // run in order and stop at the first failure, so earlier writes are left in place.
            var primaryColorSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Lure.PrimaryColorId", domainUserLure.PrimaryColor?.Id.ToString());
            if (primaryColorSave.Failure) return ServiceResult.IsFailure(primaryColorSave);

            var secondaryColorSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Lure.SecondaryColorId", domainUserLure.SecondaryColor?.Id.ToString());
            if (secondaryColorSave.Failure) return ServiceResult.IsFailure(secondaryColorSave);

            var sizeSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Lure.Size", domainUserLure.Size);
            if (sizeSave.Failure) return ServiceResult.IsFailure(sizeSave);

            var sizeUnitSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Lure.SizeUnit", domainUserLure.SizeUnit);
            if (sizeUnitSave.Failure) return ServiceResult.IsFailure(sizeUnitSave);

            var customModelSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomModel", domainUserLure.CustomLure);
            if (customModelSave.Failure) return ServiceResult.IsFailure(customModelSave);

            var customBrandSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomBrand", domainUserLure.CustomBrand);
            if (customBrandSave.Failure) return ServiceResult.IsFailure(customBrandSave);

            var customColorSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomColor", domainUserLure.CustomColorName);
            if (customColorSave.Failure) return ServiceResult.IsFailure(customColorSave);

            return ServiceResult.IsSuccess();
        }

        /// <summary>
        /// Loads the whole user lure through the base Get and returns only its two colors. Either
        /// color may be null. A failed load passes its failure message through.
        /// </summary>
        public ServiceResult<(Color primaryColor, Color secondaryColor)> GetColorsForUserLure(int userLureId)
        {
            var userLure = Get(userLureId);
            if (userLure.Failure) return ServiceResult<(Color primaryColor, Color secondaryColor)>.IsFailure(userLure.FailureMessage);

            var domainUserLure = userLure.Payload;

            return ServiceResult<(Color primaryColor, Color secondaryColor)>.IsSuccess((domainUserLure.PrimaryColor, domainUserLure.SecondaryColor));
        }

        #endregion Object Functions
    }
}
