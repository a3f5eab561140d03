using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using PelraRio.LocalStorage.Repository.Trips;
using MvvmCross;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public static class UserVesselDataExtensions
    {
        /// <summary>
        /// Returns null for a null row. Common fields come from CopyCommonValues with the catalog
        /// vessel, GearItem is the separately loaded item (null when the row has none), and the
        /// rest are read from the keys SaveProperties writes; CustomPaddles is stored under the
        /// singular key Vessel.CustomPaddle.
        /// </summary>
        public static UserVessel? ToDomain(this LocalStorage.Models.UserGear.UserGear? dataUserVessel, IEnumerable<LocalStorage.Models.UserGear.UserGearPropertyValue> propertyValues, Vessel domainVessel, GearItem? vesselColor)
        {
            if (dataUserVessel is null)
            {
                return null;
            }
            
            var userVessel = new UserVessel();
            dataUserVessel.CopyCommonValues(userVessel, domainVessel);
            
            userVessel.GearItem = vesselColor;

            userVessel.ModelYear = propertyValues.PropValAsInt("Vessel.ModelYear");
            userVessel.Hin = propertyValues.PropVal("Vessel.Hin");
            userVessel.CustomPaddles = propertyValues.PropVal("Vessel.CustomPaddle");
            userVessel.CustomPfd = propertyValues.PropVal("Vessel.CustomPfd");
            userVessel.Mods = propertyValues.PropVal("Vessel.Mods");
            userVessel.CustomModel = propertyValues.PropVal("Common.CustomModel");
            userVessel.CustomBrand = propertyValues.PropVal("Common.CustomBrand");
            userVessel.CustomColor = propertyValues.PropVal("Common.CustomColor");
            return userVessel;
        }
    }
    
    public class UserVesselDataService : BaseUserGearDataService<UserVessel>, IUserGearDataService<UserVessel>
    {
        protected override GearType GearType => GearType.Vessel;
        
        
        /// <summary>
        /// Lookups run in order and the first failure is returned unchanged, so a row whose family,
        /// brand, category or type cannot be fetched cannot be expanded at all. The gear item is
        /// optional: it is loaded, together with its own properties, only when the row has a
        /// GearItemId, and a failure loading either one also fails the whole expansion.
        /// </summary>
        protected override ServiceResult<UserVessel> ExpandUserGear(LocalStorage.Models.UserGear.UserGear dataUserVessel, LocalStorage.Models.UserGear.UserGearPropertyValue[] propertyValues)
        {
            var gearFamilyResult = _gearFamilyRepository.Get(dataUserVessel.GearFamilyId);
            if (gearFamilyResult.Failure)
            {
                return ServiceResult<UserVessel>.IsFailure(gearFamilyResult);
            }
            var gearFamily = gearFamilyResult.Payload;
            
            var brandResult = GetBrand(gearFamily.BrandId);
            if (brandResult.Failure)
            {
                return ServiceResult<UserVessel>.IsFailure(brandResult);
            }
            var brand = brandResult.Payload;
            
            var gearCategoryResult = GetGearCategory(gearFamily.GearCategoryId);
            if (gearCategoryResult.Failure)
            {
                return ServiceResult<UserVessel>.IsFailure(gearCategoryResult);
            }
            var gearCategory = gearCategoryResult.Payload;

            GearItem? gearItem = null;
            if (dataUserVessel.GearItemId.HasValue)
            {
                var dataGearItemResult = _gearItemRepository.Get(dataUserVessel.GearItemId.Value);
                if (dataGearItemResult.Failure)
                {
                    return ServiceResult<UserVessel>.IsFailure(dataGearItemResult);
                }

                var gearItemPropResult =
                    _gearItemPropertyRepository.GetPropertiesForGearItem(dataUserVessel.GearItemId.Value);
                if (gearItemPropResult.Failure)
                {
                    return ServiceResult<UserVessel>.IsFailure(gearItemPropResult);
                }

                gearItem = dataGearItemResult.Payload.ToDomain(gearItemPropResult.Payload);
            }

            var gearTypeResult = GetGearType(gearFamily.GearTypeId);
            if (gearTypeResult.Failure)
            {
                return ServiceResult<UserVessel>.IsFailure(gearTypeResult);
            }

            var domainVessel = gearFamily.ToDomainVessel(brand, gearTypeResult.Payload);

            var domainUserVessel = dataUserVessel.ToDomain(propertyValues, domainVessel, gearItem);

            return ServiceResult<UserVessel>.IsSuccess(domainUserVessel);
        }
        
        /// <summary>
        /// Same flow as saving a rod, but on success it returns the domain object itself, which
        /// after an insert carries the new Id from the insert result. An existing vessel is loaded
        /// by Id and overwritten with the domain's common values; a new one gets owner, Created
        /// ticks and CreatedDto text from one timestamp. Exceptions are logged and returned as a
        /// failure whose message names the class and method.
        /// </summary>
        public ServiceResult<UserVessel> SaveUserVessel(UserVessel userVessel)
        {
            
            try
            {
                LocalStorage.Models.UserGear.UserGear dataUserVessel;
                if (userVessel.Id.HasValue)
                {
                    // fetch model object to update
                    var existingUserRodResult = _userGearRepository.Get(userVessel.Id.Value);
                    if (existingUserRodResult.Failure)
                    {
                        return ServiceResult<UserVessel>.IsFailure(existingUserRodResult);
                    }
                    dataUserVessel = existingUserRodResult.Payload;
                    
                    // update model object from domain object
                    userVessel.UpdateCommonValues(dataUserVessel);

                    var updateResult = _userGearRepository.Update(dataUserVessel);
                    if (updateResult.Failure)
                    {
                        return ServiceResult<UserVessel>.IsFailure(updateResult);
                    }
                }
                // Or create new if doesn't already exist
                else
                {
                    var now = DateTimeOffset.Now;
                    
                    // setup model object to insert with internal values and some from domain
                    dataUserVessel = new LocalStorage.Models.UserGear.UserGear
                                     {
                                         UserId = LoginManager.UserId,
                                         Created = now.Ticks,
                                         CreatedDto = now.ToStringWithMs()
                                     };
                    userVessel.UpdateCommonValues(dataUserVessel, now);

                    var insertResult = _userGearRepository.Insert(dataUserVessel);
                    if (insertResult.Failure)
                    {
                        return ServiceResult<UserVessel>.IsFailure(insertResult);
                    }
                    
                    // The Id has to be set before SaveProperties, which rejects a vessel without
                    // one.
                    userVessel.Id = insertResult.Payload;
                }

                // save our properties
                var propResult = SaveProperties(userVessel);
                // A failure here leaves the row written but not queued for upload; after an insert
                // the caller's userVessel already holds the new Id, so saving it again takes the
                // update branch.
                if (propResult.Failure)
                {
                    return ServiceResult<UserVessel>.IsFailure(propResult);
                }

                _uploader.Enqueue(typeof(LocalStorage.Models.UserGear.UserGear), dataUserVessel.Id);
                return ServiceResult<UserVessel>.IsSuccess(userVessel);
            }
            catch (Exception e)
            {
                var msg = "UserVesselDataService.SaveUserVessel | " + e.Message;
                LoggingService.LogException(e, msg);
                return ServiceResult<UserVessel>.IsFailure(msg);
            }
        }

        /// <summary>
        /// Writes the eight vessel properties in order, stopping at the first failure with earlier
        /// ones already stored. ModelYear is the only numeric one and goes through ?.ToString(), so
        /// a null year is passed as null; the string fields are passed as they are.
        /// </summary>
        private ServiceResult SaveProperties(UserVessel domainUserVessel)
        {
            if (domainUserVessel is null || !domainUserVessel.Id.HasValue)
            {
                return ServiceResult.IsFailure("ID cannot be null");
            }
            
            var id = domainUserVessel.Id.Value;

            var dataModelYear = _userGearPropertyRepository.SetPropertyForUserGear(id, "Vessel.ModelYear",
                                                                                   domainUserVessel.ModelYear?
                                                                                                   .ToString());
            if (dataModelYear.Failure)
            {
                return ServiceResult.IsFailure(dataModelYear);
            }

            var hinProp = _userGearPropertyRepository.SetPropertyForUserGear(id,
                                                                             "Vessel.Hin",
                                                                             domainUserVessel.Hin);
            if (hinProp.Failure)
            {
                return ServiceResult.IsFailure(hinProp);
            }

            var customPfd = _userGearPropertyRepository.SetPropertyForUserGear(id, "Vessel.CustomPfd",
                                                                               domainUserVessel.CustomPfd);
            if (customPfd.Failure)
            {
                return ServiceResult.IsFailure(customPfd);
            }

            var customPaddle = _userGearPropertyRepository.SetPropertyForUserGear(id, "Vessel.CustomPaddle",
                                                                                  domainUserVessel.CustomPaddles);
            if (customPaddle.Failure)
            {
                return ServiceResult.IsFailure(customPaddle);
            }

            var vesselMods = _userGearPropertyRepository.SetPropertyForUserGear(id, "Vessel.Mods",
                                                                                domainUserVessel.Mods);
            if (vesselMods.Failure)
            {
                return ServiceResult.IsFailure(vesselMods);
            }

            var customModelResult = _userGearPropertyRepository.SetPropertyForUserGear(id,
                                                                                       "Common.CustomModel",
                                                                                       domainUserVessel.CustomModel);
            if (customModelResult.Failure)
            {
                return ServiceResult.IsFailure(customModelResult);
            }
            
            var customBrand = _userGearPropertyRepository.SetPropertyForUserGear(id,
                                                                                 "Common.CustomBrand",
                                                                                 domainUserVessel.CustomBrand);
            if (customBrand.Failure)
            {
                return ServiceResult.IsFailure(customBrand);
            }

            var customColor = _userGearPropertyRepository.SetPropertyForUserGear(id,
                                                                                 "Common.CustomColor",
                                                                                 domainUserVessel.CustomColor);
            if (customColor.Failure)
            {
                return ServiceResult.IsFailure(customColor);
            }
            return ServiceResult.IsSuccess();
        }
        
        /// <summary>
        /// Resolved from the MvvmCross IoC container when the service is constructed; only
        /// Statistics uses these three repositories.
        /// </summary>
        private readonly TripRepository _tripRepository = Mvx.IoCProvider.Resolve<TripRepository>();
        private readonly WaypointRepository _waypointRepo = Mvx.IoCProvider.Resolve<WaypointRepository>();
        private readonly ICatchRepository _catchRepo = Mvx.IoCProvider.Resolve<ICatchRepository>();
        /// <summary>
        /// Totals usage for the vessel with Id itemId, starting from waypoints tagged with this
        /// gear type name and that id. Trips come from the distinct trip ids of those waypoints,
        /// and catch records from all of their waypoint ids, not only catch waypoints.
        /// </summary>
        public override ServiceResult<UserGearStatistics> Statistics(int itemId)
        {
            // nameof yields the class name, so renaming UserVessel changes the key used to find
            // waypoints.
            var userGearTypeName = nameof(UserVessel);
            var waypointResult = _waypointRepo.GetWaypointsWithUserGear(userGearTypeName, itemId);
            if (waypointResult.Failure)
            {
                return ServiceResult<UserGearStatistics>.IsFailure(waypointResult);
            }
            var waypoints = waypointResult.Payload;
            // Launch and catch points are left out of the waypoint count. For example, 5 points
            // where 2 are launches and 1 is a catch gives 3.
            var waypointCount = waypoints.Count(w => w.WaypointType != WaypointType.BoatLaunch
                                                     && w.WaypointType != WaypointType.Catch);
            
            // Distinct counts a trip once however many of its waypoints use this vessel, and
            // waypoints without a trip are skipped; trip ids 4, 4, null and 9 give trips 4 and 9.
            var tripIds = waypoints.Where(w => w.TripId.HasValue).Select(w => w.TripId!.Value).Distinct();

            var tripResults = _tripRepository.GetTrips(tripIds);
            if (tripResults.Failure)
            {
                return ServiceResult<UserGearStatistics>.IsFailure(tripResults);
            }

            var trips = tripResults.Payload;

            var tripCount = trips.Count();

            // Trips with no Distance or ActiveTime add zero. ActiveTime is taken as seconds: 1800,
            // null and 600 give 2400 seconds, a Time of 40 minutes.
            var distance = trips.Select(t => t.Distance.GetValueOrDefault()).Sum();
            var activeSeconds = trips.Select(t => t.ActiveTime.GetValueOrDefault()).Sum();

            var time = TimeSpan.FromSeconds(activeSeconds);

            // Catches counts catch-type waypoints, while Species below comes from catch records,
            // so the two figures need not agree.
            var catches = waypoints.Where(w => w.WaypointType == WaypointType.Catch);
            var catchCount = catches.Count();

            var catchesResult = _catchRepo.GetCatchesByWaypointIds(waypoints.Select(w => w.Id));
            if (catchesResult.Failure)
            {
                return ServiceResult<UserGearStatistics>.IsFailure(catchesResult);
            }
            var theCatches = catchesResult.Payload;

            // Species is the number of distinct non-null SubSpeciesId values; 7, 7, null and 9
            // give 2.
            var fishCaught = theCatches.Where(c => c.SubSpeciesId != null).Select(c => c.SubSpeciesId!.Value).Distinct().Count();
            
            // The summed trip Distance goes into DistanceMiles with no conversion.
            var stats = new UserVesselStatistics
                        {
                            Waypoints = waypointCount,
                            Trips = tripCount,
                            Catches = catchCount,
                            Species = fishCaught,
                            DistanceMiles = distance,
                            Time = time
                        };
            // Returned as the base UserGearStatistics type, so a caller casts to
            // UserVesselStatistics to read Time and DistanceMiles.
            return ServiceResult<UserGearStatistics>.IsSuccess(stats);
        }
        
    }

    /// <summary>
    /// Adds the vessel totals for active time and trip distance to the shared statistics fields
    /// that Statistics fills.
    /// </summary>
    public class UserVesselStatistics: UserGearStatistics
    {
        public TimeSpan Time { get; set; }

        public double DistanceMiles { get; set; }
    }
}
