using System;
using System.Linq;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Models.UserGear;
using JalvoTro.Shared.Enums;
using PelraRio.LocalStorage.Repository.Gear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using MvvmCross;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public class UserLineDataService : BaseUserGearDataService<UserLine>, IUserGearDataService<UserLine>
    {
        #region Objects


        /// <summary>
        /// Tells the shared base logic that this service handles line gear.
        /// </summary>
        protected override GearType GearType => GearType.Line;
        /// <summary>
        /// Resolved from the MvvmCross IoC container when the service is constructed, so
        /// LineDataService must be registered before this service is created.
        /// </summary>
        protected readonly LineDataService _lineDataService = Mvx.IoCProvider.Resolve<LineDataService>();
        #endregion Objects

        #region Object Functions

        /// <summary>
        /// Returns the id of the saved row. The order matters: the row must exist, and for a new
        /// line the insert supplies the id, before SaveProperties runs, because SaveProperties
        /// rejects a null Id.
        /// </summary>
        public ServiceResult<int> SaveUserLine(UserLine userLine)
        {
            try
            {
                LocalStorage.Models.UserGear.UserGear dataUserGear;

                if (userLine.Id.HasValue)
                {
                    // For an existing line, the stored row is reloaded and only the common values
                    // are overwritten, so record fields that the domain object does not carry keep
                    // their stored values.
                    var get = _userGearRepository.Get(userLine.Id.Value);
                    if (get.Failure) return ServiceResult<int>.IsFailure(get);
                    dataUserGear = get.Payload;

                    userLine.UpdateCommonValues(dataUserGear);

                    var updated = _userGearRepository.Update(dataUserGear);
                    if (updated.Failure) return ServiceResult<int>.IsFailure(updated);
                }
                else
                {
                    // A single timestamp feeds Created (ticks), CreatedDto (text with
                    // milliseconds) and UpdateCommonValues, so all three agree.
                    var dateTime = DateTimeOffset.Now;

                    dataUserGear = new LocalStorage.Models.UserGear.UserGear
                    {
                        UserId = LoginManager.UserId,
                        Created = dateTime.Ticks,
                        CreatedDto = dateTime.ToStringWithMs()
                    };

                    userLine.UpdateCommonValues(dataUserGear, dateTime);

                    var inserted = _userGearRepository.Insert(dataUserGear);
                    if (inserted.Failure) return ServiceResult<int>.IsFailure(inserted);

                    // The caller's UserLine is changed in place to carry the new id, and
                    // SaveProperties then reads that id.
                    userLine.Id = inserted.Payload;
                }

                // A property failure returns failure even though the row has already been inserted
                // or updated above.
                var savedSuccessful = SaveProperties(userLine);
                if (savedSuccessful.Failure) return ServiceResult<int>.IsFailure(savedSuccessful);

                // The row is queued for upload only after both the row and all its properties have
                // been written.
                _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), dataUserGear.Id);

                return ServiceResult<int>.IsSuccess(userLine.Id.Value);
            }
            catch (Exception ex)
            {
                // Any exception is logged, and its message is returned with a method prefix, so
                // callers always get a ServiceResult rather than an exception.
                var message = $"UserLineDataService.SaveUserLine | {ex.Message}";
                LoggingService.LogException(ex, message);
                return ServiceResult<int>.IsFailure(message);
            }
        }

        private ServiceResult SaveProperties(UserLine domainUserLine)
        {
            // Both a null line and a null Id produce the same message.
            if (domainUserLine == null || domainUserLine.Id == null) return ServiceResult.IsFailure("ID cannot be null");
            var userGearId = domainUserLine.Id.Value;
            var colorSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Line.ColorId", domainUserLine.Color?.Id.ToString());
            if (colorSave.Failure) return ServiceResult.IsFailure(colorSave);

            var testSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Line.Test", domainUserLine.LineTest);
            if (testSave.Failure) return ServiceResult.IsFailure(testSave);

            // The "Common." keys are shared with other gear types, and the "Line." keys are
            // specific to line.
            var customModelSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomModel", domainUserLine.CustomLine);
            if (customModelSave.Failure) return ServiceResult.IsFailure(customModelSave);

            var customBrandSave = _userGearPropertyRepository.SetPropertyForUserGear(userGearId, "Common.CustomBrand", domainUserLine.CustomBrand);
            if (customBrandSave.Failure) return ServiceResult.IsFailure(customBrandSave);

            return ServiceResult.IsSuccess();
        }

        #endregion Object Functions



        /// <summary>
        /// Builds the domain line for one stored record and returns early if either the family
        /// lookup or the color lookup fails.
        /// </summary>
        protected override ServiceResult<UserLine> ExpandUserGear(LocalStorage.Models.UserGear.UserGear dataUserLine, UserGearPropertyValue[] propertyValues)
        {
            var line = _lineDataService.Get(dataUserLine.GearFamilyId);
            if(line.Failure) return ServiceResult<UserLine>.IsFailure(line);
            var domainLine = line.Payload;
            var colors = _colorRepository.GetAll();
            if(colors.Failure) return ServiceResult<UserLine>.IsFailure(colors);
            var domainColors = colors.Payload.Select(p => p.ToDomain()).ToArray();

            return ServiceResult<UserLine>.IsSuccess(dataUserLine.ToDomain(propertyValues, domainLine, domainColors));
        }
    }
}
