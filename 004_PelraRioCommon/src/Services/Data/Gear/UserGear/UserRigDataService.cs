/*
 * Stores fishing rigs locally and puts together rig objects from a rig row plus its linked rod,
 * reel and line records. Each read goes through the repository and then ExpandUserGear, which asks
 * the rod, reel and line services for each linked part. Saves, soft deletes and part removals
 * stamp LastUpdated, set ShouldSync, update the row and then queue the rig id with
 * DataUploadService. Deleting a rig also deletes its linked parts through their own services.
 * Other lookups find rigs from server models, from a brand's gear, or from a virtual rod's device
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Common.Services.Sync;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Repository.Gear.UserGear;
using MvvmCross;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    /// <summary>
    /// Gives every operation back as a ServiceResult, so callers check Failure instead of catching
    /// exceptions. The exceptions are RemoveComponent with an unsupported type and UserOwnsItem.
    /// </summary>
    public class UserRigDataService : IUserGearDataService<UserRig>
    {
        /// <summary>
        /// All dependencies are resolved from the MvvmCross IoC container while the instance is
        /// being built, so every one of these types must already be registered before this service
        /// is created.
        /// </summary>
        private readonly UserRigRepository _userRigRepository = Mvx.IoCProvider.Resolve<UserRigRepository>();
        private readonly UserRodDataService _userRodDataService = Mvx.IoCProvider.Resolve<UserRodDataService>();
        private readonly UserReelDataService _userReelDataService = Mvx.IoCProvider.Resolve<UserReelDataService>();
        private readonly UserLineDataService _userLineDataService = Mvx.IoCProvider.Resolve<UserLineDataService>();

        /// <summary>
        /// Receives (type, local id) pairs after each local write so the changed rig can be sent to
        /// the server later.
        /// </summary>
        protected readonly DataUploadService _uploader = Mvx.IoCProvider.Resolve<DataUploadService>();
        protected readonly UserGearRepository _userGearRepository = Mvx.IoCProvider.Resolve<UserGearRepository>();
        /// <summary>
        /// Used only by Statistics.
        /// </summary>
        protected readonly WaypointDataService _waypointDataService = Mvx.IoCProvider.Resolve<WaypointDataService>();

        public ServiceResult<UserRig[]> GetUserRigs()
        {
            var domainUserRigs = new List<UserRig>();

            // A failure here is the only way this method can fail as a whole.
            var dataUserRigsResult = _userRigRepository.GetAll();
            if (dataUserRigsResult.Failure)
                return ServiceResult<UserRig[]>.IsFailure(dataUserRigsResult.FailureMessage);

            foreach (var dataUserRig in dataUserRigsResult.Payload)
            {
                // Reloads each row by id so that it goes through Get and ExpandUserGear and comes
                // back with its rod, reel and line filled in.
                var r = Get(dataUserRig.Id);
                if (r.Failure)
                {
                    // A rig that cannot be expanded, for example because its linked rod lookup
                    // failed, is logged and skipped. The returned array can therefore hold fewer
                    // rigs than the repository returned.
                    LoggingService.LogServiceResult(r, $"Error getting UserRig (id: {dataUserRig.Id})",
                        $"{nameof(GetUserRigs)}");
                    continue;
                }

                domainUserRigs.Add(r.Payload);
            }

            // An empty repository gives a successful, empty array.
            return ServiceResult<UserRig[]>.IsSuccess(domainUserRigs.ToArray());
        }

        public ServiceResult<UserRig> Get(int id)
        {
            var dataResult = this._userRigRepository.GetById(id);
            if (dataResult.Failure)
                return ServiceResult<UserRig>.IsFailure(dataResult.FailureMessage);

            // Any failure while loading a linked part is passed back as this call's failure.
            return this.ExpandUserGear(dataResult.Payload);
        }


        public ServiceResult<UserRig> GetByServerId(long serverId)
        {
            // Same as Get, except the lookup uses the server-side id.
            var dataResult = this._userRigRepository.GetByServerId(serverId);
            if (dataResult.Failure)
                return ServiceResult<UserRig>.IsFailure(dataResult.FailureMessage);

            return this.ExpandUserGear(dataResult.Payload);
        }

        public ServiceResult<UserRig> SaveUserRig(UserRig userRig)
        {
            try
            {
                // One timestamp is taken and used for every date field written by this save, so
                // Ticks and the string forms agree.
                var saveTime = DateTimeOffset.Now;

                // A rig with a local Id updates its existing row. A rig without one is inserted as
                // a new row.
                if (userRig.Id.HasValue)
                {
                    var result = _userRigRepository.GetById(userRig.Id.Value);
                    if (result.Failure)
                        return ServiceResult<UserRig>.IsFailure(result);

                    var editRig = result.Payload;
                    // Only name, image, notes and part links are copied onto the stored row.
                    // ServerId and CreatedDto keep their stored values.
                    editRig.ImageUrl = userRig.ImageUrl;
                    editRig.Notes = userRig.Notes;
                    editRig.LastUpdated = saveTime.Ticks;
                    editRig.LastUpdatedDto = saveTime.ToStringWithMs();
                    editRig.ShouldSync = true;
                    editRig.Name = userRig.Name;

                    // A part is relinked only when the incoming rig has a part with an Id. If the
                    // part is null or has no Id, the stored link stays as it was, so this branch
                    // cannot clear a link; RemoveComponent does that.
                    if (userRig.UserRod?.Id != null)
                    {
                        editRig.UserRodId = userRig.UserRod.Id.Value;
                    }

                    if (userRig.UserReel?.Id != null)
                    {
                        editRig.UserReelId = userRig.UserReel.Id.Value;
                    }

                    if (userRig.UserLine?.Id != null)
                    {
                        editRig.UserLineId = userRig.UserLine.Id.Value;
                    }

                    var updateResult = _userRigRepository.Update(editRig);
                    if (updateResult.Failure)
                        return ServiceResult<UserRig>.IsFailure(updateResult);

                    // Queued only after the update succeeds, so a failed write never schedules an
                    // upload.
                    _uploader.Enqueue(typeof(UserRig), editRig.Id);

                    // Returns the caller's object, not a reloaded copy, so any stored values that
                    // were not copied above do not appear in the result.
                    return ServiceResult<UserRig>.IsSuccess(userRig);
                }
                else
                {
                    var insertRig = new PelraRio.LocalStorage.Models.UserGear.UserRig()
                    {
                        ImageUrl = userRig.ImageUrl,
                        LastUpdated = saveTime.Ticks,
                        LastUpdatedDto = saveTime.ToStringWithMs(),
                        Notes = userRig.Notes,
                        ShouldSync = true,
                        Name = userRig.Name,
                        ServerId = userRig.ServerId,
                        CreatedDto = saveTime.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    };

                    if (userRig.UserRod?.Id != null)
                    {
                        insertRig.UserRodId = userRig.UserRod.Id.Value;
                    }

                    if (userRig.UserReel?.Id != null)
                    {
                        insertRig.UserReelId = userRig.UserReel.Id.Value;
                    }

                    if (userRig.UserLine?.Id != null)
                    {
                        insertRig.UserLineId = userRig.UserLine.Id.Value;
                    }

                    var insertResult = _userRigRepository.Insert(insertRig);
                    if (insertResult.Failure)
                        return ServiceResult<UserRig>.IsFailure(insertResult);

                    // Changes the caller's object: the new local id returned by Insert is written
                    // back, so a second save of the same object takes the update branch.
                    userRig.Id = insertResult.Payload;

                    _uploader.Enqueue(typeof(UserRig), insertResult.Payload);

                    return ServiceResult<UserRig>.IsSuccess(userRig);
                }
            }
            catch (Exception ex)
            {
                var msg = $"{nameof(UserRigDataService)}.{nameof(SaveUserRig)} | {ex.Message}";
                LoggingService.LogException(ex, msg);
                return ServiceResult<UserRig>.IsFailure(msg);
            }
        }

        /// <summary>
        /// Builds the domain rig from a stored row. A missing part id leaves that part null, but a
        /// failed lookup for a part that is linked fails the whole rig. Parts are loaded in the
        /// order rod, reel, line, and the first failure stops the rest.
        /// </summary>
        private ServiceResult<Domain.UserGear.UserRig> ExpandUserGear(LocalStorage.Models.UserGear.UserRig dataUserRig)
        {
            // Rod
            Domain.UserGear.UserRod userRod = null;
            if (dataUserRig.UserRodId.HasValue)
            {
                var getUserRodResult = _userRodDataService.Get(dataUserRig.UserRodId.Value);
                if (getUserRodResult.Failure)
                    return ServiceResult<Domain.UserGear.UserRig>.IsFailure(getUserRodResult);
                userRod = getUserRodResult.Payload;
            }

            Domain.UserGear.UserReel userReel = null;
            if (dataUserRig.UserReelId.HasValue)
            {
                var getUserReelResult = _userReelDataService.Get(dataUserRig.UserReelId.Value);
                if (getUserReelResult.Failure)
                    return ServiceResult<Domain.UserGear.UserRig>.IsFailure(getUserReelResult);
                userReel = getUserReelResult.Payload;
            }

            Domain.UserGear.UserLine userLine = null;
            if (dataUserRig.UserLineId.HasValue)
            {
                var getUserLineResult = _userLineDataService.Get(dataUserRig.UserLineId.Value);
                if (getUserLineResult.Failure)
                    return ServiceResult<Domain.UserGear.UserRig>.IsFailure(getUserLineResult);
                userLine = getUserLineResult.Payload;
            }

            return ServiceResult<UserRig>.IsSuccess(dataUserRig.ToDomain(userRod, userReel, userLine));
        }

        /// <summary>
        /// Soft-deletes the rig and then the parts attached to the domain object passed in, not the
        /// parts linked in the stored row.
        /// </summary>
        public ServiceResult Delete(UserRig userRig)
        {
            try
            {
                // Thrown inside the try block, so the catch turns it into a failure result with a
                // "Failed to DeleteUserGear." message.
                if (!userRig.Id.HasValue)
                    throw new ArgumentException("Cannot delete user rig without an Id");

                var dataResult = this._userRigRepository.GetById(userRig.Id.Value);
                if (dataResult.Failure)
                    return ServiceResult<string>.IsFailure(dataResult.FailureMessage);

                // soft deletes
                var dataRig = dataResult.Payload;
                var now = DateTimeOffset.Now;
                dataRig.LastUpdated = now.Ticks;
                dataRig.LastUpdatedDto = now.ToStringWithMs();
                // Soft delete: the row stays in place and is marked with Deleted ticks and a
                // string date. ShouldSync and the upload queue then carry the deletion to the
                // server.
                dataRig.Deleted = now.Ticks;
                dataRig.DeletedDto = now.ToString(System.Globalization.CultureInfo.InvariantCulture);

                dataRig.ShouldSync = true;

                var updateRigResult = _userRigRepository.Update(dataRig);
                if (updateRigResult.Failure)
                    return updateRigResult;

                // The rig is updated and queued before its parts are deleted. If a part deletion
                // then fails, the rig stays deleted while later parts are left untouched.
                _uploader.Enqueue(typeof(UserRig), dataRig.Id);

                // Parts are deleted in the order rod, reel, line, and the first failure stops the
                // rest.
                if (userRig.UserRod != null)
                {
                    var deleteRodResult = _userRodDataService.DeleteUserGear(userRig.UserRod.Id.Value);
                    if (deleteRodResult.Failure)
                        return deleteRodResult;
                }

                if (userRig.UserReel != null)
                {
                    var deleteReelResult = _userReelDataService.DeleteUserGear(userRig.UserReel.Id.Value);
                    if (deleteReelResult.Failure)
                        return deleteReelResult;
                }

                if (userRig.UserLine != null)
                {
                    var deleteLineResult = _userLineDataService.DeleteUserGear(userRig.UserLine.Id.Value);
                    if (deleteLineResult.Failure)
                        return deleteLineResult;
                }

                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                var msg = "Failed to DeleteUserGear.  " + ex.Message;
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Deletes the rig's stored rod first and only then clears UserRodId on the rig row, so a
        /// failed rod deletion leaves the rig unchanged. A rig with no stored rod returns success
        /// without writing anything.
        /// </summary>
        private ServiceResult RemoveRodFromRig(UserRig userRig)
        {
            try
            {
                // If userRig has no Id, Value throws inside the try block and the result is a
                // failure.
                var userRigId = userRig.Id.Value;
                var getUserRigResult = this._userRigRepository.GetById(userRigId);
                if (getUserRigResult.Failure)
                    return ServiceResult.IsFailure(getUserRigResult.FailureMessage);
                var dataRig = getUserRigResult.Payload;

                if (dataRig.UserRodId.HasValue)
                {
                    var deleteRodResult = _userRodDataService.DeleteUserGear(dataRig.UserRodId.Value);
                    if (deleteRodResult.Failure)
                        return deleteRodResult;
                    // Clearing the link, stamping the time and setting ShouldSync all go into the
                    // same Update, so the server sees the removal together with the new
                    // LastUpdated.
                    dataRig.UserRodId = null;
                    var now = DateTimeOffset.Now;
                    dataRig.LastUpdated = now.Ticks;
                    dataRig.LastUpdatedDto = now.ToStringWithMs();
                    dataRig.ShouldSync = true;
                    var updateResult = _userRigRepository.Update(dataRig);
                    if (updateResult.Failure)
                        return updateResult;

                    _uploader.Enqueue(typeof(UserRig), dataRig.Id);
                }

                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                var msg = "Failed to RemoveRodFromRig.  " + ex.Message;
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Same steps as RemoveRodFromRig, applied to the reel link.
        /// </summary>
        private ServiceResult RemoveReelFromRig(UserRig userRig)
        {
            try
            {
                var userRigId = userRig.Id.Value;
                var getUserRigResult = this._userRigRepository.GetById(userRigId);
                if (getUserRigResult.Failure)
                    return ServiceResult.IsFailure(getUserRigResult.FailureMessage);
                var dataRig = getUserRigResult.Payload;

                if (dataRig.UserReelId.HasValue)
                {
                    var deleteReelResult = _userReelDataService.DeleteUserGear(dataRig.UserReelId.Value);
                    if (deleteReelResult.Failure)
                        return deleteReelResult;
                    dataRig.UserReelId = null;
                    var now = DateTimeOffset.Now;
                    dataRig.LastUpdated = now.Ticks;
                    dataRig.LastUpdatedDto = now.ToStringWithMs();
                    dataRig.ShouldSync = true;
                    var updateResult = _userRigRepository.Update(dataRig);
                    if (updateResult.Failure)
                        return updateResult;

                    _uploader.Enqueue(typeof(UserRig), dataRig.Id);
                }

                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                var msg = "Failed to RemoveReelFromRig.  " + ex.Message;
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Same steps as RemoveRodFromRig, applied to the line link.
        /// </summary>
        private ServiceResult RemoveLineFromRig(UserRig userRig)
        {
            try
            {
                var userRigId = userRig.Id.Value;
                var getUserRigResult = this._userRigRepository.GetById(userRigId);
                if (getUserRigResult.Failure)
                    return ServiceResult.IsFailure(getUserRigResult.FailureMessage);
                var dataRig = getUserRigResult.Payload;

                if (dataRig.UserLineId.HasValue)
                {
                    var deleteResult = _userLineDataService.DeleteUserGear(dataRig.UserLineId.Value);
                    if (deleteResult.Failure)
                        return deleteResult;
                    dataRig.UserLineId = null;
                    var now = DateTimeOffset.Now;
                    dataRig.LastUpdated = now.Ticks;
                    dataRig.LastUpdatedDto = now.ToStringWithMs();
                    dataRig.ShouldSync = true;
                    var updateResult = _userRigRepository.Update(dataRig);
                    if (updateResult.Failure)
                        return updateResult;

                    _uploader.Enqueue(typeof(UserRig), dataRig.Id);
                }

                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                var msg = "Failed to RemoveLineFromRig.  " + ex.Message;
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Remove a single component from a user rig.  Does nothing if the component is not part of the UserRig or the UserRig doesn't have a corresponding component of the specified type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="userRig"></param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public ServiceResult RemoveComponent<T>(UserRig userRig) where T : PelraRio.Domain.UserGear.UserGear
        {
            // Matches on the runtime Type of T using case guards, because a switch cannot use
            // typeof as a constant label.
            switch (typeof(T))
            {
                case var expression when expression == typeof(UserRod):
                    return this.RemoveRodFromRig(userRig);
                case var expression when expression == typeof(UserReel):
                    return this.RemoveReelFromRig(userRig);
                case var expression when expression == typeof(UserLine):
                    return this.RemoveLineFromRig(userRig);
                default:
                {
                    // This throw is outside any try block, so any T other than UserRod, UserReel
                    // or UserLine reaches the caller as an exception rather than a failure result.
                    throw new System.InvalidOperationException("No component of Rig " + typeof(T).FullName);
                }
            }
        }

        /// <summary>
        /// Works like Delete, but takes a local id and deletes the parts named by the stored row's
        /// part ids instead of by a domain object.
        /// </summary>
        public ServiceResult DeleteUserGear(int localRigId)
        {
            try
            {
                var dataResult = this._userRigRepository.GetById(localRigId);
                if (dataResult.Failure)
                    return ServiceResult<string>.IsFailure(dataResult.FailureMessage);

                // soft deletes
                var dataRig = dataResult.Payload;
                var now = DateTimeOffset.Now;
                dataRig.LastUpdated = now.Ticks;
                dataRig.LastUpdatedDto = now.ToStringWithMs();
                dataRig.Deleted = now.Ticks;
                dataRig.DeletedDto = now.ToString(System.Globalization.CultureInfo.InvariantCulture);

                dataRig.ShouldSync = true;

                var updateRigResult = _userRigRepository.Update(dataRig);
                if (updateRigResult.Failure)
                    return updateRigResult;

                _uploader.Enqueue(typeof(UserRig), dataRig.Id);

                // The part ids are read from the row after its update. The rig update only writes
                // time and delete fields, so those ids are unchanged.
                if (dataRig.UserRodId.HasValue)
                {
                    var deleteRodResult = _userRodDataService.DeleteUserGear(dataRig.UserRodId.Value);
                    if (deleteRodResult.Failure)
                        return deleteRodResult;
                }

                if (dataRig.UserReelId.HasValue)
                {
                    var deleteReelResult = _userReelDataService.DeleteUserGear(dataRig.UserReelId.Value);
                    if (deleteReelResult.Failure)
                        return deleteReelResult;
                }

                if (dataRig.UserLineId.HasValue)
                {
                    var deleteLineResult = _userLineDataService.DeleteUserGear(dataRig.UserLineId.Value);
                    if (deleteLineResult.Failure)
                        return deleteLineResult;
                }

                return ServiceResult.IsSuccess();
            }
            catch (Exception ex)
            {
                var msg = "Failed to DeleteUserGear.  " + ex.Message;
                LoggingService.LogException(ex, msg);
                return ServiceResult.IsFailure(msg);
            }
        }

        /// <summary>
        /// Finds the gear row with this device id, then the rig whose rod is that row. Every failed
        /// or empty lookup along the way gives null instead of an error.
        /// </summary>
        public long? GetRigIdForVirtualRod(string deviceId)
        {
            var getUserRodResult = _userGearRepository.GetByDeviceId(deviceId);
            if (getUserRodResult.Failure)
                return null;
            var userRod = getUserRodResult.Payload;
            if (userRod == null)
                return null;

            var getUserRigResult = _userRigRepository.GetByUserRodId(userRod.Id);
            if (getUserRigResult.Failure)
                return null;

            // A successful lookup that finds no rig still gives null here.
            return getUserRigResult.Payload?.Id;
        }

        public ServiceResult<UserRig> GetRigForVirtualRod(string deviceId)
        {
            var rigId = GetRigIdForVirtualRod(deviceId);
            // The long id is converted to the int that Get takes.
            if (rigId.HasValue)
                return this.Get((int)rigId.Value);

            return ServiceResult<UserRig>.IsFailure("No rig found");
        }

        public ServiceResult<bool> UserOwnsItem(long itemId)
        {
            throw new NotSupportedException();
        }

        public ServiceResult<UserRig> GetItemForApiModel(SharedUserGearModel apiModel)
        {
            // Only SharedUserRigModel is accepted. Any other SharedUserGearModel gives a failure
            // whose message names the actual type.
            if (!(apiModel is SharedUserRigModel apiSharedRig))
                return ServiceResult<UserRig>.IsFailure("Invalid attempt at casting " + apiModel.GetType().FullName +
                                                     " to SharedUserRigModel in UserRigDataService.GetItemForApiModel");

            var apiRig = apiSharedRig.UserRig;

            // The new rig has no local Id, and the server id goes into ServerId, so passing it to
            // SaveUserRig would insert a new row.
            var userRig = new UserRig()
            {
                Name = apiRig.Name,
                ImageUrl = apiRig.ImageUrl,
                Notes = apiRig.Notes,
                ServerId = apiRig.Id,
            };

            if (apiSharedRig.UserRod != null)
            {
                // The part services receive the whole shared rig model, not just its rod part. A
                // failed part conversion is ignored and leaves that part null, so the rig is still
                // returned successfully.
                var rodResult = _userRodDataService.GetItemForApiModel(apiSharedRig);
                if (rodResult.Success)
                    userRig.UserRod = rodResult.Payload;
            }

            if (apiSharedRig.UserReel != null)
            {
                var reelResult = _userReelDataService.GetItemForApiModel(apiSharedRig);
                if (reelResult.Success)
                    userRig.UserReel = reelResult.Payload;
            }

            if (apiSharedRig.UserLine != null)
            {
                var lineResult = _userLineDataService.GetItemForApiModel(apiSharedRig);
                if (lineResult.Success)
                    userRig.UserLine = lineResult.Payload;
            }

            return ServiceResult<UserRig>.IsSuccess(userRig);
        }

        /// <summary>
        /// Collects ids of rigs that use a rod, reel or line of this brand, then loads each rig. A
        /// failed brand lookup fails the whole call, but a failed rig id lookup only skips that
        /// gear type.
        /// </summary>
        public ServiceResult<UserRig[]> GetItemsForBrand(long brandId)
        {
            List<long> userRigIds = new List<long>();

            // rods
            var userRodsResult = _userGearRepository.GetAllItemsForBrand((long)JalvoTro.Shared.Enums.GearType.Rod, brandId);
            if (userRodsResult.Failure)
                return ServiceResult<UserRig[]>.IsFailure(userRodsResult.FailureMessage);
            // The gear ids are widened to long to suit the repository's id lookup.
            var getUserRigIdsResult = _userRigRepository.GetIdsForUserRodIds(userRodsResult.Payload.Select(ur => (long)ur.Id).ToArray());
            if (getUserRigIdsResult.Success)
                userRigIds.AddRange(getUserRigIdsResult.Payload.Distinct());
            
            // reels
            var userReelsResult = _userGearRepository.GetAllItemsForBrand((long)JalvoTro.Shared.Enums.GearType.Reel, brandId);
            if (userReelsResult.Failure)
                return ServiceResult<UserRig[]>.IsFailure(userReelsResult.FailureMessage);
            getUserRigIdsResult = _userRigRepository.GetIdsForUserReelIds(userReelsResult.Payload.Select(ur => (long)ur.Id).ToArray());
            if (getUserRigIdsResult.Success)
                userRigIds.AddRange(getUserRigIdsResult.Payload.Distinct());
            
            // lines
            var userLinesResult = _userGearRepository.GetAllItemsForBrand((long)JalvoTro.Shared.Enums.GearType.Line, brandId);
            if (userLinesResult.Failure)
                return ServiceResult<UserRig[]>.IsFailure(userLinesResult.FailureMessage);
            getUserRigIdsResult = _userRigRepository.GetIdsForUserLineIds(userLinesResult.Payload.Select(ur => (long)ur.Id).ToArray());
            if (getUserRigIdsResult.Success)
                userRigIds.AddRange(getUserRigIdsResult.Payload.Distinct());

            // A rig can match more than one gear type. For example, rig 7 with a rod and a reel of
            // this brand is added once from the rod list and once from the reel list, and this
            // Distinct leaves one entry.
            userRigIds = userRigIds.Distinct().ToList();
            
            // Each id is narrowed to int for Get. Rigs whose expansion fails are dropped without
            // any log, so the call can succeed with a shorter array.
            var rigsResults = userRigIds.Select(i => Get((int)i));
            var rigs = rigsResults.Where(i => i.Success).Select(i => i.Payload).ToArray();

            return ServiceResult<UserRig[]>.IsSuccess(rigs);
        }

        public ServiceResult<UserGearStatistics> Statistics(int userGearId)
        {
            // The service is given the type name "UserRig" along with the id to compute statistics
            // for.
            return this._waypointDataService.Statistics(userGearId, nameof(UserRig));
        }
    }
}
