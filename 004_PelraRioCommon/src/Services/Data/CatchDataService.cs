/*
 * Converts catches between the domain model and the local-storage entity, and reads and writes
 * them through a catch repository, a waypoint data service and an upload queue, all resolved from
 * the MvvmCross IoC container. A catch is stored as a child of a waypoint. Saving always saves the
 * waypoint first and copies its id into the catch before the catch row is written. Deleting
 * removes the waypoint rather than the catch row. After a successful write, the catch's waypoint
 * id and trip id are enqueued for upload. Except for the share-link method, the public methods
 * catch exceptions, log them and return a failed ServiceResult instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using PelraRio.Domain;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Repository;

namespace PelraRio.Common.Services.Data
{
    public static class CatchDataExtensions
    {
        /// <summary>
        /// Maps a domain catch to a storage entity, returning null for a null input. SaveCatch's
        /// insert path reads the entity's Id back after Insert, so the same instance must be the
        /// one passed to the repository.
        /// </summary>
        public static PelraRio.LocalStorage.Models.Catch ToDatabase(this PelraRio.Domain.Catch domainCatch)
        {
            if (domainCatch == null) return null;

            var catchEntity = new PelraRio.LocalStorage.Models.Catch
            {                                            
                Harvest = domainCatch.Harvest,
                Length = domainCatch.Length,
                MethodId = domainCatch.MethodId,
                SubSpeciesId = domainCatch.SubSpeciesId,
                Weight = domainCatch.Weight,
                WaypointId = domainCatch.WaypointId
            };

            // The Id is copied only when the domain catch has one, so a new catch leaves the
            // entity's default Id for the insert to fill.
            if (domainCatch.Id != null) catchEntity.Id = domainCatch.Id.Value;

            return catchEntity;
        }

        /// <summary>
        /// Maps a storage entity back to the domain model, returning null for a null input; the
        /// sub-species id is widened to a nullable int.
        /// </summary>
        public static PelraRio.Domain.Catch ToDomain(this PelraRio.LocalStorage.Models.Catch dataCatch)
        {
            if (dataCatch == null) return null;

            var catchEntity = new PelraRio.Domain.Catch
            {
                Id = dataCatch.Id,
                Harvest = dataCatch.Harvest,
                Length = dataCatch.Length,
                MethodId = dataCatch.MethodId,                
                SubSpeciesId = (int?)dataCatch.SubSpeciesId,
                Weight = dataCatch.Weight,
                WaypointId = dataCatch.WaypointId
            };            

            return catchEntity;
        }
    }

    /// <summary>
    /// Dependencies are resolved once in the constructor and shared by every method; reads go
    /// straight to the catch repository, while writes also go through the waypoint service and the
    /// uploader.
    /// </summary>
    public class CatchDataService : ServiceDefinition.Data.ICatchDataService
    {
        private readonly PelraRio.LocalStorage.Repository.ICatchRepository _catchRepository;
        private readonly WaypointDataService _waypointDataService;
        private readonly PelraRio.Common.Services.Sync.DataUploadService _uploader;

        /// <summary>
        /// Each dependency is resolved and null-checked in turn, so a missing registration fails
        /// construction with an ArgumentNullException naming that dependency.
        /// </summary>
        public CatchDataService()
        {
            var catchRepository = MvvmCross.Mvx.IoCProvider.Resolve<PelraRio.LocalStorage.Repository.ICatchRepository>();
            if (catchRepository == null) { throw new ArgumentNullException("ICatchRepository"); }
            _catchRepository = catchRepository;

            var waypointDataService = MvvmCross.Mvx.IoCProvider.Resolve<WaypointDataService>();
            if (waypointDataService == null) { throw new ArgumentNullException("WaypointDataService"); }
            _waypointDataService = waypointDataService;

            var uploader = MvvmCross.Mvx.IoCProvider.Resolve<Sync.DataUploadService>();
            if (uploader == null) { throw new ArgumentNullException("DataUploadService"); }
            _uploader = uploader;
        }

        /// <summary>
        /// The catch is used only to check that it has an Id; the waypoint passed in is what
        /// actually gets deleted. A null catch throws on the Id access, and the handler below turns
        /// that into a failure result.
        /// </summary>
        public ServiceResult DeleteCatch(PelraRio.Domain.Catch @catch, PelraRio.Domain.Waypoint waypoint)
        {
            try
            {
                if (!@catch.Id.HasValue) throw new System.ArgumentException("Cannot delete a catch without an Id");

                // Delete the waypoint as that will remove the catches since they are a child of the waypoint.
                return _waypointDataService.DeleteWaypoint(waypoint);
            }
            catch (Exception e)
            {
                // Failures read "Failed to DeleteCatch.  " followed by the exception message.
                var failureMessage = "Failed to DeleteCatch.  " + e.Message;
                LoggingService.LogException(e, failureMessage);
                return ServiceResult.IsFailure(failureMessage);
            }
        }

        public ServiceResult<PelraRio.Domain.Catch> GetCatch(int catchId)
        {
            try
            {
                var local = _catchRepository.GetCatch(catchId);
                if (local.Failure) return ServiceResult<PelraRio.Domain.Catch>.IsFailure(local.FailureMessage);

                return ServiceResult<PelraRio.Domain.Catch>.IsSuccess(local.Payload.ToDomain());
            }
            catch (Exception e)
            {
                var failureMessage = $"{nameof(CatchDataService)}.{nameof(GetCatch)} | " + e.Message;
                LoggingService.LogException(e, failureMessage);
                return ServiceResult<PelraRio.Domain.Catch>.IsFailure(failureMessage);
            }
        }

        public ServiceResult<PelraRio.Domain.Catch> GetCatchByWaypointId(int waypointId)
        {
            try
            {
                // Same flow as GetCatch, but the lookup is by the owning waypoint's id.
                var local = _catchRepository.GetCatchByWaypointId(waypointId);
                if (local.Failure) return ServiceResult<PelraRio.Domain.Catch>.IsFailure(local.FailureMessage);

                return ServiceResult<PelraRio.Domain.Catch>.IsSuccess(local.Payload.ToDomain());
            }
            catch (Exception e)
            {
                var failureMessage = $"{nameof(CatchDataService)}.{nameof(GetCatchByWaypointId)} | " + e.Message;
                LoggingService.LogException(e, failureMessage);
                return ServiceResult<PelraRio.Domain.Catch>.IsFailure(failureMessage);
            }
        }

        public ServiceResult<PelraRio.Domain.Catch[]> GetCatches(int tripId)
        {
            try
            {
                var locals = _catchRepository.GetCatches(tripId);
                if (locals.Failure) return ServiceResult<PelraRio.Domain.Catch[]>.IsFailure(locals.FailureMessage);

                // Each entity is mapped in repository order. A null payload would make Select
                // throw, which the handler below reports as a failure.
                return ServiceResult<PelraRio.Domain.Catch[]>.IsSuccess(locals.Payload.Select(c => c.ToDomain()).ToArray());
            }
            catch (Exception e)
            {
                var failureMessage = $"{nameof(CatchDataService)}.{nameof(GetCatches)} | " + e.Message;
                LoggingService.LogException(e, failureMessage);
                return ServiceResult<PelraRio.Domain.Catch[]>.IsFailure(failureMessage);
            }            
        }

        /// <summary>
        /// There is no try/catch here, so exceptions from the permalink lookup or the config
        /// resolve reach the awaiting caller. A failed permalink result is returned unchanged.
        /// </summary>
        public async Task<ServiceResult<string>> GetShareLinkForCatchWaypoint(PelraRio.Domain.Waypoint waypoint)
        {
            var permalinkIdResult = await _waypointDataService.GetPermalinkIdForWaypoint(waypoint);
            if (permalinkIdResult.Failure)
            {
                return permalinkIdResult;
            }

            var appConfig = MvvmCross.Mvx.IoCProvider.Resolve<PelraRio.Common.AppStart.Config.IAppConfig>();
            var endpoint = "Catch";
            // With ProfileBaseUrl B and permalink id P, the returned link is B/shared/Catch/P.
            var catchShareUrl = $@"{appConfig.ProfileBaseUrl}/shared/{endpoint}/";
            return ServiceResult<string>.IsSuccess(catchShareUrl + permalinkIdResult.Payload);
        }

        public ServiceResult SaveCatch(PelraRio.Domain.Catch @catch, PelraRio.Domain.Waypoint waypoint)
        {
            try
            {
                // A catch with an Id takes the update path; one without an Id is inserted as new.
                if (@catch.Id != null) // UPDATE
                {
                    var localRequest = _catchRepository.GetCatch(@catch.Id.Value);
                    // A failed lookup is returned as is, so neither the waypoint nor the catch is
                    // written.
                    if (localRequest.Failure) return localRequest;

                    var localCatch = localRequest.Payload;
                    // A successful lookup with no entity throws, and the handler below converts
                    // that into a failure result.
                    if (localCatch == null) { throw new Common.ServiceDefinition.EntityNotFoundException("Catch", @catch.Id.Value); }

                    // Update the waypoint as the catch contains information from the waypoint (lat/lon, etc)
                    var waypointResult = _waypointDataService.SaveWaypoint(waypoint);
                    if (waypointResult.Failure) return waypointResult;

                    // Update catch with the id from the waypoint.
                    @catch.WaypointId = waypointResult.Payload.Id.Value;

                    // The fetched entity is replaced here, so it serves only to confirm the catch
                    // exists. The update writes the values from @catch, with its Id copied by
                    // ToDatabase.
                    localCatch = @catch.ToDatabase();
                    localCatch.Weight = @catch.Weight;
                    localCatch.Length = @catch.Length;
                    localCatch.SubSpeciesId = @catch.SubSpeciesId;
                    localCatch.WaypointId = @catch.WaypointId;
                    localCatch.Harvest = @catch.Harvest;

                    var updateResult = _catchRepository.Update(localCatch);
                    if (updateResult.Failure) return updateResult;
                    if (updateResult.Success)
                    {
                        // Only a successful update is queued, and it uses the trip from the saved
                        // waypoint.
                        _uploader.Enqueue(typeof(Domain.Catch), @catch.WaypointId, waypointResult.Payload.TripId);
                    }

                    // The update path succeeds even when the caller's catch is unchanged, as long
                    // as the repository update did not fail.
                    return ServiceResult.IsSuccess();
                }
                else // SAVE
                {
                    // Save waypoint...
                    var waypointResult = _waypointDataService.SaveWaypoint(waypoint);
                    // If the waypoint save fails, nothing is inserted and that result is returned.
                    if (waypointResult.Failure) return waypointResult;

                    // ...create catch with the id from the waypoint...
                    @catch.WaypointId = waypointResult.Payload.Id.Value;
                    
                    // The entity is kept in a variable so its Id can be read back after Insert.
                    var localCatch = @catch.ToDatabase();
                    // A failed insert is returned as a failure; nothing is queued for it.
                    var catchResult = _catchRepository.Insert(localCatch);
                    if (catchResult.Failure) return catchResult;

                    // ...get the result back with the saved id
                    @catch.Id = localCatch.Id;

                    // The trip id comes from the waypoint argument here, whereas the update path
                    // takes it from the saved waypoint's payload.
                    _uploader.Enqueue(typeof(Domain.Catch), @catch.WaypointId, waypoint.TripId);

                    return ServiceResult.IsSuccess();                    
                }
            }
            catch (Exception e)
            {
                // For example, an exception with message M yields "CatchDataService.SaveCatch |
                // M".
                var failureMessage = $"{nameof(CatchDataService)}.{nameof(SaveCatch)} | " + e.Message;
                LoggingService.LogException(e, failureMessage);
                return ServiceResult.IsFailure(failureMessage);
            }
        }
    }

    /// <summary>
    /// An MvvmCross messenger message that carries the participations to subscribers along with the
    /// sender.
    /// </summary>
    public class ChallengeCompletedMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        public IReadOnlyCollection<PelraRio.Domain.Tournaments.Participation> Participations { get; }

        public ChallengeCompletedMessage(object sender, IReadOnlyCollection<PelraRio.Domain.Tournaments.Participation> participations) : base(sender)
        {
            this.Participations = participations;
        }
    }
}
