/*
 * Converts trips between the app's domain objects and local-storage rows, and makes sure each
 * change also reaches the upload queue. Reads build domain objects from several repositories and
 * return a ServiceResult that stops at the first failing call. Most writes stamp LastUpdated as
 * ticks plus a text form, set ShouldSync, and pass the row's local id to the shared upload queue
 * so a later sync can push it. StartTrip must insert a trip and assign its local Id before
 * SaveTrip, casts, time tracks or path points refer to it; the one exception is a trip whose
 * creation flag is set, which SaveTrip inserts itself. Sharing needs a server id from an earlier
 * sync and a network connection, and body-of-water reads may block while missing rows are
 * downloaded.
 */
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.Social;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Domain;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Models.Geography;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;
using PelraRio.LocalStorage.Repository.Geography;
using PelraRio.LocalStorage.Repository.Trips;
using MvvmCross;
using Nito.AsyncEx;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Trip = PelraRio.Domain.Trip;
using Method = PelraRio.Domain.Method;
using SubSpecies = PelraRio.Domain.SubSpecies;
using ITripForLogbook = PelraRio.Domain.ITripForLogbook;

namespace PelraRio.Common.Services.Data
{
	/// <summary>
	/// Holds no mutable state of its own beyond the resolved collaborators, so every result
	/// reflects what the repositories return at the time of the call.
	/// </summary>
	public class TripDataService
	{
		private readonly TripRepository _tripRepository;
        private readonly TripPathRepository _tripPathRepository;
        private readonly TripParticipantRepository _tripParticipantRepository;
        private readonly TripCastRepository _tripCastRepository;
        private readonly SpeciesRepository _speciesRepository;
        private readonly SubSpeciesRepository _subSpeciesRepository;
        private readonly TripTimeTrackingRepository _tripTimeTrackingRepository;
        private readonly TripMethodRepository _tripMethodRepository;
        private readonly MethodRepository _methodRepository;
        /// <summary>
        /// The only calls through this are the body-of-water download and the two permalink
        /// requests; every other method works on local storage alone.
        /// </summary>
        private readonly ApiService _apiService;
        /// <summary>
        /// Receives the entity type, its local id and, for child rows, the parent trip id after
        /// local writes, so that the sync process can push those rows to the server.
        /// </summary>
        private readonly DataUploadService _uploader;
        private readonly BodyOfWaterRepository _bodyOfWaterRepository;

        /// <summary>
        /// Resolves all twelve collaborators from the MvvmCross container when the object is built,
        /// so they must be registered first; a null resolution throws ArgumentNullException
        /// carrying the type name.
        /// </summary>
        public TripDataService()
		{
			_tripRepository = Mvx.IoCProvider.Resolve<TripRepository>() ?? throw new ArgumentNullException(nameof(TripRepository));
			_tripPathRepository = Mvx.IoCProvider.Resolve<TripPathRepository>() ?? throw new ArgumentNullException(nameof(TripPathRepository));
            _tripParticipantRepository = Mvx.IoCProvider.Resolve<TripParticipantRepository>() ?? throw new ArgumentNullException(nameof(TripParticipantRepository));
            _speciesRepository = Mvx.IoCProvider.Resolve<SpeciesRepository>() ?? throw new ArgumentNullException(nameof(SpeciesRepository));
            _subSpeciesRepository = Mvx.IoCProvider.Resolve<SubSpeciesRepository>() ?? throw new ArgumentNullException(nameof(SubSpeciesRepository));
            _tripCastRepository = Mvx.IoCProvider.Resolve<TripCastRepository>() ?? throw new ArgumentNullException(nameof(TripCastRepository));
            _tripTimeTrackingRepository = Mvx.IoCProvider.Resolve<TripTimeTrackingRepository>() ?? throw new ArgumentNullException(nameof(TripTimeTrackingRepository));
            _tripMethodRepository = Mvx.IoCProvider.Resolve<TripMethodRepository>() ?? throw new ArgumentNullException(nameof(TripMethodRepository));
            _methodRepository = Mvx.IoCProvider.Resolve<MethodRepository>() ?? throw new ArgumentNullException(nameof(MethodRepository));
            _apiService = Mvx.IoCProvider.Resolve<ApiService>() ?? throw new ArgumentNullException(nameof(ApiService));
			_uploader = Mvx.IoCProvider.Resolve<DataUploadService>() ?? throw new ArgumentNullException(nameof(DataUploadService));
            _bodyOfWaterRepository = Mvx.IoCProvider.Resolve<BodyOfWaterRepository>() ?? throw new ArgumentNullException(nameof(BodyOfWaterRepository));
        }

		/// <summary>
		/// Gets the trip currently in progress (or returns null if there isn't one in progress)
		/// </summary>
		/// <returns>The trip in progress, if any. (You still need to check for exceptions as usual.)</returns>
		public ServiceResult<Domain.Trip> GetCurrentTrip()
		{
            // A failed id lookup is returned as a failure, while "no trip in progress" is a
            // success with a null payload, so callers can tell the two apart.
            var currentTripIdResult = _tripRepository.GetCurrentTripId();
            if (currentTripIdResult.Failure)
				return ServiceResult<Domain.Trip>.IsFailure(currentTripIdResult.FailureMessage);

			if (!currentTripIdResult.Payload.HasValue)
				return ServiceResult<Domain.Trip>.IsSuccess(null);

			return GetTrip(currentTripIdResult.Payload.Value);
		}

		public ServiceResult<Domain.Trip> GetTrip(int tripId)
		{
			// Builds the full trip from its row, participants, trip methods, method rows and
			// optional body of water; the first failure is returned and no partial trip is
			// produced.
			var tripResult = _tripRepository.GetTrip(tripId);
			if (tripResult.Failure)
				return ServiceResult<Trip>.IsFailure(tripResult.FailureMessage);

			var participantsResult = _tripParticipantRepository.GetParticipants(tripId);
			if (participantsResult.Failure)
				return ServiceResult<Trip>.IsFailure(participantsResult.FailureMessage);

            var tripMethods = _tripMethodRepository.GetTripMethods(tripId);
            if (tripMethods.Failure)
                return ServiceResult<Trip>.IsFailure(tripMethods.FailureMessage);

            // Materialised once because the list is enumerated twice below, once for the method
            // ids and once for the mapping.
            var tripMethodsArray = tripMethods.Payload.ToArray();
            var methodsResult = _methodRepository.GetMethods(tripMethodsArray.Select(p => p.MethodId));
            if (methodsResult.Failure)
                return ServiceResult<Trip>.IsFailure(methodsResult.FailureMessage);

            // Each trip-method link is turned into a domain method using the method rows loaded
            // just above.
            var methods = tripMethodsArray.Select(tm => tm.ToDomain(methodsResult.Payload)).ToArray();
            LocalStorage.Models.Geography.BodyOfWater bodyOfWater = null;
            // Only trips that reference a known body-of-water id load a row; a trip with a custom
            // name or no water passes null here.
            if (tripResult.Payload.BodyOfWaterId.HasValue)
            {                                               
                var bodyOfWaterResult =
                    _bodyOfWaterRepository.Get(tripResult.Payload.BodyOfWaterId.Value);
                // If the row is missing locally, missing rows are downloaded once and the read is
                // retried. For example, the trip references 7 and local storage holds only 4 and
                // 9: 7 is downloaded and the retry succeeds. If the download fails, the second
                // read still fails and GetTrip returns that failure.
                if (bodyOfWaterResult.Failure)
                {
                    // Gathers the body-of-water ids used by all trips, not only this one, so a
                    // single download fills every local gap.
                    var missingBodies = _tripRepository.GetBodyOfWaterIds(); // This is called only as a fallback
                    DownloadAnyMissingWater(missingBodies.Payload, CancellationToken.None);
                    bodyOfWaterResult = _bodyOfWaterRepository.Get(tripResult.Payload.BodyOfWaterId.Value);
                }
                
                if (bodyOfWaterResult.Failure)
                {
                    return ServiceResult<Trip>.IsFailure(bodyOfWaterResult.FailureMessage);
                }

                bodyOfWater = bodyOfWaterResult.Payload;
            }
            return ServiceResult<Trip>.IsSuccess(tripResult.Payload.ToDomain(participantsResult.Payload, methods, bodyOfWater));
		}

        /// <summary>
        /// Compares the requested ids with the rows already stored, downloads only the rest, and
        /// inserts them. For ids [4, 7, 9] with 4 and 9 stored, only 7 is requested. The method is
        /// void and returns quietly when the download fails, so callers detect success by reading
        /// again, as GetTrip does.
        /// </summary>
        public void DownloadAnyMissingWater(IEnumerable<int> bodyOfWaterIds, CancellationToken cancellationToken)
        {
            var existingResult =
                _bodyOfWaterRepository.Get(bodyOfWaterIds.ToArray()).Payload.Select(w => w.Id).ToArray();
            
            // bodyOfWaterIds is enumerated again here after the ToArray above, so a lazy sequence
            // passed in is evaluated twice.
            var missingWaterIds = bodyOfWaterIds.Where(w => !existingResult.Contains(w)).ToArray();
            if (missingWaterIds.Length == 0) return;
            // AsyncContext.Run blocks the calling thread until the async API call completes, so
            // this method runs synchronously even though the API is async.
            var downloadResult = AsyncContext.Run(() => _apiService.GetBodiesOfWater(missingWaterIds, cancellationToken));
            if (downloadResult.Failure) return;

            // Server ids are cast from long to int, and the Select is lazy, so the rows are built
            // as the sequence is enumerated during the insert.
            var bodiesOfWaterForDb = downloadResult.Payload.Select(waterData => new LocalStorage.Models.Geography.BodyOfWater
            {
                Id = (int) waterData.Id.Value,
                Name = waterData.Name,
                ImageUrl = waterData.ImageUrl,
                LastUpdated = waterData.LastUpdated.Ticks,
                LastUpdatedDto = waterData.LastUpdated.ToStringWithMs(),
                Latitude = waterData.Location.Latitude,
                Longitude = waterData.Location.Longitude,
            });
            _bodyOfWaterRepository.Insert(bodiesOfWaterForDb);
        }

		public ServiceResult<Trip[]> GetTrips(IEnumerable<int> tripIds)
		{
			var tripsResult = _tripRepository.GetTrips(tripIds);

			return tripsResult.Success ? ServiceResult<Trip[]>.IsSuccess(tripsResult.Payload.Select(t => t.ToDomain()).SafeToArray()) : ServiceResult<Trip[]>.IsFailure(tripsResult);
		}

        /// <summary>
        /// Either inserts a new flagged trip, or updates an existing row and then reconciles its
        /// methods and participants against the domain object. Returns the local trip id. Any
        /// exception, such as a null trip, a missing id or an unparseable participant id, is logged
        /// and returned as a failure prefixed with the method name.
        /// </summary>
        public ServiceResult<int> SaveTrip(Trip trip)
        {
            try
            {
                if (trip == null) throw new ArgumentNullException(nameof(trip));

                // If this is a Backtrak Trip, we have the luxury of using ZaldevanVision's TripId as our TempTripId. So we aren't relying on StartTrip... simple insert and get out of Dodge
                if (trip.CreatedByZaldevanVision == true && trip.Id == null)
                {
                    // Only the trip row is inserted on this path; methods and participants on the
                    // domain object are not written here.
                    var dataTrip = trip.ToData();
                    var insertTripResult = _tripRepository.Insert(dataTrip);
                    if (insertTripResult.Failure)
                    {
                        return insertTripResult;
                    }

                    _uploader.Enqueue(typeof(Trip), dataTrip.Id);

                    return ServiceResult<int>.IsSuccess(insertTripResult.Payload);
                }
                
                // Every other trip must already have a local row, normally created by StartTrip.
                if (trip.Id == null)
                    throw new ArgumentException(
                        "Trip missing ID. StartTrip must be called before SaveTrip unless you are creating a BackTrak Trip");
				
				var tripResult = _tripRepository.GetTrip(trip.Id.Value);
                if (tripResult.Failure)
	                return ServiceResult<int>.IsFailure(tripResult.FailureMessage);
				
                var dataResult = tripResult.Payload;
                var data = dataResult; // For clarity, re-assign to data.
                // Stored as whole seconds truncated toward zero: an active time of 1h 30m 45.9s
                // gives TotalSeconds 5445.9, which is stored as 5445.
                data.ActiveTime = trip.ActiveTime == null ? (long?)null : (long?)trip.ActiveTime.Value.TotalSeconds;
                data.Distance = trip.Distance;
                data.Notes = trip.Notes;
                data.PhotoFileName = trip.PhotoFileName;
                // The end time is kept as ticks for queries and as invariant-culture text
                // alongside.
                data.TripEnd = trip.TripEnd == null ? (long?)null : trip.TripEnd.Value.Ticks;
                data.TripEndDto = trip.TripEnd == null ? null : trip.TripEnd.Value.ToString(CultureInfo.InvariantCulture);
                data.Name = trip.Name;
                data.TripMode = trip.TripMode == null ? (int?)null : (int)trip.TripMode.Value;
                data.Permissions = trip.Permissions;

                // Exactly one of three cases applies: no water clears both columns, a body without
                // an id stores its name as custom (blank becomes null), and a body with an id
                // stores only the id. Either way, at most one of the two columns holds a value.
                if (trip.BodyOfWater == null)
                {
                    data.CustomBodyOfWater = null;
                    data.BodyOfWaterId = null;
                }
                else if (trip.BodyOfWater.Id == null)
                {
                    // Custom name
                    data.BodyOfWaterId = null;
                    data.CustomBodyOfWater = string.IsNullOrWhiteSpace(trip.BodyOfWater.Name)
                        ? null
                        : trip.BodyOfWater.Name;
                }
                else
                {
                    data.BodyOfWaterId = trip.BodyOfWater.Id;
                    data.CustomBodyOfWater = null;
                }

                // This single timestamp is reused for the trip row and for the method soft-deletes
                // below, so they share the same LastUpdated.
                var updatedAt = DateTimeOffset.Now;
                data.LastUpdated = updatedAt.Ticks;
                data.LastUpdatedDto = updatedAt.ToStringWithMs();
                data.ShouldSync = true;
                
                // The trip row is written before methods and participants. If a later step fails,
                // this update stays in place, and the trip is not enqueued because its enqueue
                // comes last.
                var updateResult = _tripRepository.Update(data);
                if (updateResult.Failure)
                {
                    return ServiceResult<int>.IsFailure(updateResult);
                }
                
                //**********************************************************************
                // Now sync trip methods (difference-and-repeat since trip methods don't support updates, they support add and remove only)

                // First load the trip methods to compare to. (We could capture these in the tripResult.ToDomain
                // method for sake of efficiency, but the above call to trip repository update doesn't return the
                // source from the database, so to be safe we'll just load these records fresh here.)
                var tripMethodResult = _tripMethodRepository.GetTripMethods(data.Id);
                if (tripMethodResult.Failure)
                {
                    return ServiceResult<int>.IsFailure(tripMethodResult);
                }

                var tripMethodModels = tripMethodResult.Payload;
				
                // Now walk the provided trip.TripMethods and see if any need added
                foreach (var method in trip.TripMethods)
                {
                    // A link is added only when no stored row has this MethodId. The new row takes
                    // the trip start as both its timestamp and LastUpdated, and is enqueued under
                    // the id returned by the insert.
                    if (!tripMethodModels.Any(m => m.MethodId == method.Id))
                    {
                        var newModel = new TripMethod
                        {
                            TripId = data.Id,
                            MethodId = method.Id,
                            Timestamp = data.TripStart, // For lack of a user-selected timestamp, we'll set this to the trip start, cool? 
                            TimestampDto = data.TripStartDto 
                        };
                        newModel.LastUpdated = data.TripStart;
                        newModel.LastUpdatedDto = data.TripStartDto;
                        newModel.ShouldSync = true;

                        var insertResult = _tripMethodRepository.Insert(newModel);
                        if (insertResult.Failure)
                        {
                            return ServiceResult<int>.IsFailure(insertResult);
                        }
                        
                        _uploader.Enqueue(typeof(TripMethod), insertResult.Payload);
                    }
                }

				// Then walk the db method list and see if any need removed (method ids no longer in the trip.TripMethods list)
				foreach (var existingMethod in tripMethodModels)
				{
					// Removed methods are soft-deleted, with Deleted set to LastUpdated and
					// ShouldSync on, so the removal can be synced. Example: stored {2, 5} and trip
					// {5, 8} means 8 is inserted, 2 is soft-deleted and 5 is left alone.
					if (!trip.TripMethods.Any(m => m.Id == existingMethod.MethodId))
					{
						existingMethod.LastUpdated = updatedAt.Ticks;
						existingMethod.LastUpdatedDto = updatedAt.ToStringWithMs();
						existingMethod.Deleted = existingMethod.LastUpdated;
						existingMethod.DeletedDto = existingMethod.LastUpdatedDto;
						existingMethod.ShouldSync = true;
                        
						var saveResult = _tripMethodRepository.Update(existingMethod);
						if (saveResult.Failure)
						{
							return ServiceResult<int>.IsFailure(saveResult);
						}
                        
						_uploader.Enqueue(typeof(TripMethod), existingMethod.Id);
					}
				}
				
                //*************************
                // Now sync trip participants (same diff-and-repeat)

                // First load the trip participants to compare to. (We could capture these in the tripResult.ToDomain
                // method for sake of efficiency, but the above call to trip repository update doesn't return the
                // source from the database, so to be safe we'll just load these records fresh here.)
                var tripParticipantResult = _tripParticipantRepository.GetParticipants(trip.Id.Value);
                if (tripParticipantResult.Failure)
                {
                    return ServiceResult<int>.IsFailure(tripParticipantResult);
                }

                var tripParticipantModels = tripParticipantResult.Payload;

                // Participant ids are Guids, stored as strings, and compared after Guid.Parse; a
                // stored value that does not parse throws and ends up in the catch below.
                var localParticipantIds = trip.Participants.SafeToArray();

				// Now walk the stored participants and see if any need removed
				var removedParticipantIds = tripParticipantModels
					.Select(x => Guid.Parse(x.UserId)).SafeToArray()
					.Except(localParticipantIds)
					.SafeToArray();

				// Set difference on parsed Guids: stored {A, B} and local {B, C} removes A, and
				// the loop further down adds C. Removed participants are deleted outright rather
				// than soft-deleted, and no participant change is enqueued for upload here.
				if (removedParticipantIds.Any())
				{
					// Remove any participants no longer needed
					foreach (var item in removedParticipantIds)
					{
						// Single needs exactly one stored row for this trip and user, otherwise it
						// throws. It compares the stored string with Guid.ToString's lowercase
						// hyphenated form, while the difference above compared parsed Guids.
						var toRemove = tripParticipantModels.Single(x => x.TripId == trip.Id.GetValueOrDefault()
						                                                 && x.UserId == item.ToString());

						_tripParticipantRepository.Delete(toRemove);
					}
				}

				foreach (var participant in localParticipantIds)
				{
                    if (!tripParticipantModels.Any(x => Guid.Parse(x.UserId) == participant))
                    {
                        var newModel = new TripParticipant
                        {
                            UserId = participant.ToString(),
                            TripId = trip.Id.Value
                        };

                        var insertParticipantResult = _tripParticipantRepository.Insert(newModel);
                        if (insertParticipantResult.Failure)
                        {
                            return ServiceResult<int>.IsFailure(insertParticipantResult);
                        }
                    }
                }
                
                // The trip itself is enqueued once, only after every child change above has
                // succeeded.
                _uploader.Enqueue(typeof(Trip), data.Id);
                
                // dataResult and data are the same object, so this is the id of the updated row.
                return ServiceResult<int>.IsSuccess(dataResult.Id);
            }
            catch (Exception ex)
            {
                var message = $"TripDataService.SaveTrip | {ex.Message}";
                LoggingService.LogException(ex, message);
                return ServiceResult<int>.IsFailure(message);
            }
        }

        /// <summary>
        /// A null payload on success means the row has no server id yet, which ShareTrip treats as
        /// not synced.
        /// </summary>
        public ServiceResult<long?> GetServerIdForTrip(int tripId)
	    {
		    var tripModel = _tripRepository.GetTrip(tripId);

            return tripModel.Failure ?
                ServiceResult<long?>.IsFailure(tripModel.FailureMessage) :
                ServiceResult<long?>.IsSuccess(tripModel.Payload.ServerId);
	    }

		/// <summary>
		/// Casts are returned in the order the repository gives them, each mapped to its domain
		/// form.
		/// </summary>
		public ServiceResult<Cast[]> GetCastsForTrip(int tripId)
		{
			var castsResult = _tripCastRepository.GetCastsForTrip(tripId);
			
			return castsResult.Failure ?
				ServiceResult<Cast[]>.IsFailure(castsResult.FailureMessage) :
				ServiceResult<Cast[]>.IsSuccess(castsResult.Payload.Select(c => c.ToDomain()).ToArray());
		}

		/// <summary>
		/// Always inserts and never updates. LastUpdated comes from the cast's own Timestamp rather
		/// than the clock, and the generated Id is copied back to the caller's cast before it is
		/// enqueued with its trip id.
		/// </summary>
		public ServiceResult SaveCast(Cast cast)
		{
			var data = cast.ToData();
			data.LastUpdated = cast.Timestamp.Ticks;
			data.LastUpdatedDto = cast.Timestamp.ToStringWithMs();
			data.ShouldSync = true;
			var saveResult = _tripCastRepository.Insert(data);
			if (saveResult.Failure)
			{
				return saveResult;
			}
			
			cast.Id = data.Id;
			
			_uploader.Enqueue(typeof(Cast), data.Id, data.TripId); //to be synced with api server
			
			return saveResult;
		}
		
		/// <summary>
		/// Same insert-and-enqueue pattern as SaveCast, with LastUpdated taken from the event time;
		/// the caller's object gets its Id only after a successful insert.
		/// </summary>
		public ServiceResult SaveTripTimeTrack(TripTimeTrack ttt) {
			var data = ttt.ToData();
			data.LastUpdated = ttt.EventTime.Ticks;
			data.LastUpdatedDto = ttt.EventTime.ToStringWithMs();
			data.ShouldSync = true;
			
			var saveResult = _tripTimeTrackingRepository.Insert(data);
			if (saveResult.Failure) {
				return saveResult;
			}
			
			// id is set by the Insert above
			_uploader.Enqueue(typeof(TripTimeTrack), data.Id, data.TripId); //to be synced with api server
			ttt.Id = data.Id;
			
			return saveResult;
		}

		/// <summary>
		/// Cancellation is checked before the read and before mapping; the token is not passed to
		/// the repository, so a cancel during the read is seen only after it returns.
		/// </summary>
		public ServiceResult<PathPoint[]> GetPathForTrip(int tripId, CancellationToken cancellationToken = default)
		{
            cancellationToken.ThrowIfCancellationRequested();

            var pathPointsResult = _tripPathRepository.GetPathForTrip(tripId, false);
            if (pathPointsResult.Failure)
				return ServiceResult<PathPoint[]>.IsFailure(pathPointsResult.FailureMessage);

            cancellationToken.ThrowIfCancellationRequested();
            
            // Points are sorted by Timestamp ascending, and OrderBy is stable, so points with
            // equal timestamps keep their repository order.
            return ServiceResult<PathPoint[]>.IsSuccess(pathPointsResult.Payload.Select(pp => pp.ToDomain()).OrderBy(pp => pp.Timestamp).ToArray());
        }

		/// <summary>
		/// Joins the trip's target sub-species to their parent species. Sub-species whose species
		/// id is not in the loaded set are dropped silently rather than failing the call.
		/// </summary>
		public ServiceResult<SubSpecies[]> GetTargetSpeciesForTrip(int tripId)
		{
            // Get all the species
            var speciesResult = _speciesRepository.GetAllSpecies(true);
            if (speciesResult.Failure)
				return ServiceResult<SubSpecies[]>.IsFailure(speciesResult.FailureMessage);

            // ToDictionary throws on a duplicate species Id, and nothing here catches it.
            var speciesById = speciesResult.Payload.ToDictionary(s => s.Id, s => s);

            var subSpeciesResult = _subSpeciesRepository.GetTargetSpeciesForTrip(tripId);
            if (subSpeciesResult.Failure)
                return ServiceResult<SubSpecies[]>.IsFailure(subSpeciesResult.FailureMessage);

            var subSpecies = subSpeciesResult.Payload;
            var filtered = subSpecies.Where(ss => speciesById.ContainsKey(ss.SpeciesId)).ToArray();

            var domainSubSpecies = filtered.Select(ss => ss.ToDomain(speciesById[ss.SpeciesId])).ToArray();

            return ServiceResult<SubSpecies[]>.IsSuccess(domainSubSpecies);
		}

		/// <summary>
		/// Inserts a new trip row, copies the generated Id into the domain trip, enqueues it, and
		/// returns the stored row.
		/// </summary>
		public ServiceResult<LocalStorage.Models.Trips.Trip> StartTrip(Trip domainTrip)
		{
			var data = domainTrip.ToData();
			data.ShouldSync = true;

            var insertResult = _tripRepository.Insert(data);
            if (!insertResult.Success)
                return ServiceResult<LocalStorage.Models.Trips.Trip>.IsFailure(insertResult.FailureMessage);
			
			// Only enqueue if we inserted a new row...
			if (insertResult.Success)
			{
				// This Id is what SaveTrip later uses to find the row, so it must be set before
				// SaveTrip is called.
				domainTrip.Id = data.Id;
				
				_uploader.Enqueue(typeof(Trip), data.Id);
			}
			
			return insertResult.Success ? ServiceResult<LocalStorage.Models.Trips.Trip>.IsSuccess(data) : ServiceResult<LocalStorage.Models.Trips.Trip>.IsFailure(insertResult);
		}
        
        /// <summary>
        /// Refuses to write unless a user is logged in. LastUpdated mirrors the point's own
        /// Timestamp, and the Id and upload happen only when the insert succeeds.
        /// </summary>
        public ServiceResult SavePathPoint(PathPoint pathPoint)
        {
            if (!LoginManager.UserIsLoggedIn)
                return ServiceResult.IsFailure("User not logged in!");
            
            var dataPoint = pathPoint.ToData();
            dataPoint.LastUpdated = dataPoint.Timestamp;
            dataPoint.LastUpdatedDto = dataPoint.TimestampDto;
            dataPoint.ShouldSync = true;

            var insertPoint = _tripPathRepository.Insert(dataPoint);

            if (insertPoint.Success)
            {
                pathPoint.Id = dataPoint.Id;
                _uploader.Enqueue(typeof(PathPoint), dataPoint.Id, dataPoint.TripId);
            }
            
            return insertPoint;
        }

        /// <summary>
        /// Goes through ShareTrip, so besides returning the Url it stores the permalink id on the
        /// trip and enqueues the trip; ShareTrip's exceptions propagate unchanged.
        /// </summary>
        public async Task<string> GetShareLinkForTrip(Trip trip)
        {
	        var model = await ShareTrip(trip);
	        return model.Url;
        }
        
        /// <summary>
        /// Same path as GetShareLinkForTrip, returning the live URL from the same model.
        /// </summary>
        public async Task<string> GetLiveLinkForTrip(Trip trip)
        {
	        var model = await ShareTrip(trip);
	        return model.LiveUrl;
        }


        /// <summary>
        /// Gets the public LiveLink URL. Note that this method DOES NOT generate a share link if none
        /// already exists. It returns null if this trip hasn't been shared yet, and throws exceptions
        /// if this trip doesn't exist or hasn't been synced.
        /// </summary>
        /// <exception cref="EntityNotFoundException"></exception>
        /// <exception cref="EntityNotSyncedException"></exception>
        /// <exception cref="ConnectivityException"></exception>
        /// <exception cref="ApiException"></exception>
        public async Task<string> GetLiveLinkForProfile(Trip trip)
        {
	        // Throws with no parameter name; the checks below throw typed exceptions rather than
	        // returning ServiceResult failures.
	        if (trip == null)
	        {
		        throw new ArgumentNullException();
	        }

	        if (!trip.Id.HasValue)
	        {
		        throw new EntityNotFoundException();
	        }
	        
            var dataTripResult = _tripRepository.GetTrip(trip.Id.Value);
            if(dataTripResult.Failure)
	            throw new EntityNotFoundException("Trip", trip.Id.Value, dataTripResult.FailureMessage);

            if(dataTripResult.Payload == null)
	            throw new EntityNotFoundException("Trip", trip.Id.Value);

            var dataTrip = dataTripResult.Payload;

            // Don't throw an exception when no permalink exists. We don't want to kick off generating one
            // automatically when they didn't explicitly ask for it. That should only happen when the
            // user explicitly triggers it by clicking [Share]
            if (dataTrip.PermaLinkId == null)
	            return null;
                
            // The permalink check comes before the sync and connectivity checks, so a trip that
            // was never shared returns null even when it is offline or unsynced.
            if (!dataTrip.ServerId.HasValue)
            {
	            throw new EntityNotSyncedException("Trip", trip.Id.Value);
            }
                
            if(!CrossConnectivity.Current.IsConnected)
	            throw new ConnectivityException();

            // Unlike ShareTrip, the returned model is not written back to the local row.
            var getShareLinkResult = await _apiService.GetGloballyPublicPermalinkForTrip(dataTrip.ServerId.Value);
            if (getShareLinkResult.Failure)
            {
	            throw new ApiException($"Permalink ID retrieval failed: {getShareLinkResult.FailureMessage}", getShareLinkResult.StatusCode);
            }
            
            var model = getShareLinkResult.Payload;

            return model.LiveUrl;
        }
        
		/// <summary>
		/// Runs the same validation chain as GetLiveLinkForProfile but without the early null
		/// return. It fetches the permalink model by server id, stores its Id as text on both the
		/// domain trip and the row, then saves and enqueues the row.
		/// </summary>
		public async Task<TripShareModel> ShareTrip(Trip trip)
        {
            // If this trip doesn't have a permalink (aka it's never been shared), we need to instantiate one
            if (trip == null)
            {
                throw new ArgumentNullException();
            }

            if (!trip.Id.HasValue)
            {
                throw new EntityNotFoundException();
            }
            		
            var dataTripResult = _tripRepository.GetTrip(trip.Id.Value);
            if(dataTripResult.Failure)
	            throw new EntityNotFoundException("Trip", trip.Id.Value, dataTripResult.FailureMessage);

            if(dataTripResult.Payload == null)
	            throw new EntityNotFoundException("Trip", trip.Id.Value);

            var dataTrip = dataTripResult.Payload;
                
            if (!dataTrip.ServerId.HasValue)
            {
                throw new EntityNotSyncedException("Trip", trip.Id.Value);
            }
                
            if(!CrossConnectivity.Current.IsConnected)
	            throw new ConnectivityException();

            var getShareLinkResult = await _apiService.GetGloballyPublicPermalinkForTrip(dataTrip.ServerId.Value);
            if (getShareLinkResult.Failure)
            {
	            throw new ApiException($"Permalink ID retrieval failed: {getShareLinkResult.FailureMessage}", getShareLinkResult.StatusCode);
            }
            
            var model = getShareLinkResult.Payload;

            trip.PermaLinkId = model.Id.ToString();
            
            var updatedAt = DateTimeOffset.Now;
            dataTrip.PermaLinkId = trip.PermaLinkId;
            dataTrip.LastUpdated = updatedAt.Ticks;
            dataTrip.LastUpdatedDto = updatedAt.ToStringWithMs();
            dataTrip.ShouldSync = true;

            // A failed local update is only logged; the trip is still enqueued and the model is
            // still returned.
            var updateLocalTripResult = _tripRepository.Update(dataTrip);
            if (updateLocalTripResult.Failure)
            {
	            LoggingService.LogServiceResult(updateLocalTripResult, $"Failed to update local waypoint {dataTrip.Id}");
            }
            // Awaited here, so ShareTrip finishes only after the enqueue task does; the other
            // Enqueue calls in this class are not awaited.
            await _uploader.Enqueue(typeof(Trip), dataTrip.Id);
            
            return model;
        }
		
        /// <summary>
        /// Pages with pageSize and skip. Repository exceptions become failure messages, but the
        /// Select is deferred, so ToTripForLogbook runs when the caller enumerates, outside this
        /// try.
        /// </summary>
        public ServiceResult<IEnumerable<ITripForLogbook>> GetCompletedTrips(TripMode? tripMode, int pageSize, int skip)
        {
            try
            {
                var result = _tripRepository.GetCompletedTrips(tripMode, pageSize, skip);
                if (result.Failure)
                {
                    return ServiceResult<IEnumerable<ITripForLogbook>>.IsFailure(result.FailureMessage);
                }
                
                return ServiceResult<IEnumerable<ITripForLogbook>>.IsSuccess(result.Payload.Select(t => t.ToTripForLogbook()));
            }
            catch (Exception ex)
            {
                return ServiceResult<IEnumerable<ITripForLogbook>>.IsFailure(ex.Message);
            }
        }
        
        /// <summary>
        /// Filters left null are passed through to the repository as they are; the result mapping
        /// is deferred in the same way as in GetCompletedTrips.
        /// </summary>
        public ServiceResult<IEnumerable<ITripForLogbook>> GetTrips(int pageSize, int skip, TripMode? tripMode = null, Permissions? permissions = null, Method methods = null, Guid[] participants = null, BodyOfWaterFilter bodyOfWaterFilter = null)
        {
            try
            {
                var result = _tripRepository.GetTrips(pageSize, skip, tripMode, permissions, methods, participants, bodyOfWaterFilter);
                if (result.Failure)
                {
                    return ServiceResult<IEnumerable<ITripForLogbook>>.IsFailure(result.FailureMessage);
                }
                
                return ServiceResult<IEnumerable<ITripForLogbook>>.IsSuccess(result.Payload.Select(t => t.ToTripForLogbook()));
            }
            catch (Exception ex)
            {
                return ServiceResult<IEnumerable<ITripForLogbook>>.IsFailure(ex.Message);
            }
        }
        
        /// <summary>
        /// Soft-deletes the trip by stamping Deleted and LastUpdated and setting ShouldSync. A null
        /// trip or missing Id throws inside the try and comes back as a failure message.
        /// </summary>
        public ServiceResult DeleteTrip(Trip trip)
        {
            try
            {
                // Rather than hard-delete the trip, it is soft deleted with a Deleted timestamp and marked
                // for sync, and its dependencies are marked deleted as well.

                var getResult = _tripRepository.GetTrip(trip.Id.Value);
                if (getResult.Failure)
                    return ServiceResult.IsFailure(getResult.FailureMessage);

                var dataTrip = getResult.Payload;
                
                var deletedAt = DateTimeOffset.Now;
                dataTrip.Deleted = deletedAt.Ticks;
                // DeletedDto uses invariant-culture text, while LastUpdatedDto below uses the
                // millisecond form.
                dataTrip.DeletedDto = deletedAt.ToString(CultureInfo.InvariantCulture);
                
                dataTrip.LastUpdated = deletedAt.Ticks;
                dataTrip.LastUpdatedDto = deletedAt.ToStringWithMs();
                
                dataTrip.ShouldSync = true;
                
                var deleteResult = _tripRepository.Update(dataTrip);
                // Dependencies are marked deleted and the trip is enqueued only after the trip row
                // update succeeds.
                if (deleteResult.Success)
                {
                    _tripRepository.MarkTripDependenciesDeleted(trip.Id.Value);
                    _uploader.Enqueue(typeof(Trip), dataTrip.Id);
                }
                
                return deleteResult.Success ? ServiceResult.IsSuccess() : ServiceResult.IsFailure(deleteResult.FailureMessage);
            }
            catch (Exception ex)
            {
                return ServiceResult.IsFailure(ex.Message);
            }
        }

		/// <summary>
		/// Counts come from the completed-trip query, the same figure GetTripCountByMode uses as
		/// its total.
		/// </summary>
		public ServiceResult<int> GetTripCount()
		{
			return _tripRepository.GetCompletedTripsCount();
		}

		/// <summary>
		/// These pass-throughs return the repository result unchanged, failures included.
		/// </summary>
		public ServiceResult<int[]> GetTripCountForLastTwelveMonths()
		{
			return _tripRepository.GetTripCountForLastTwelveMonths();
        }

		public ServiceResult<double> GetAllTripsDistance()
		{
			return _tripRepository.GetAllTripsDistance();
        }

		public ServiceResult<TripMode[]> GetUsedModes()
		{
			return _tripRepository.GetUsedModes();
		}
		
		/// <summary>
		/// Removes all incomplete trips from the list and returns the array
		/// </summary>
		/// <param name="tripIds">Trip Ids to filter on</param>
		/// <returns>ONLY trip Ids from the source list that correspond to completed trips</returns>
		public ServiceResult<int[]> FilterOutIncompleteTrips(IEnumerable<int> tripIds)
		{
			return _tripRepository.FilterOutIncompleteTrips(tripIds);
		}

		/// <summary>
		/// Collects the completed-trip total and one count per TripMode member, then returns them
		/// as a named tuple.
		/// </summary>
		public ServiceResult<(int shore, int drift, int other, int total)> GetTripCountByMode()
		{
			// Keyed by the integer value of each mode, with -1 reserved for the overall total.
			var dic = new Dictionary<int, int>();
			var allTripsResult = _tripRepository.GetCompletedTripsCount();
			if (allTripsResult.Failure)
				return ServiceResult<(int, int, int, int)>.IsFailure(allTripsResult.FailureMessage);
			dic.Add(-1, allTripsResult.Payload);

			// Makes one repository call per enum member and stops at the first failure. Add throws
			// on a duplicate key, and that is not caught.
			foreach (var mode in (TripMode[]) Enum.GetValues(typeof(TripMode)))
			{
				var countResult = _tripRepository.GetCompletedTripsCountByMode(mode);
				if (countResult.Failure)
					return ServiceResult<(int, int, int, int)>.IsFailure(countResult.FailureMessage);
				dic.Add((int) mode, countResult.Payload);
			}

			// With a total of 12 and counts 5, 4 and 3 for values 1, 2 and 3, the result is (5, 4,
			// 3, 12). The total is queried separately and is not the sum. If TripMode has no
			// member with one of these values, the indexer throws KeyNotFoundException.
			return ServiceResult<(int shore, int drift, int other, int total)>.IsSuccess((dic[1], dic[2], dic[3],
				dic[-1]));
		}

		/// <summary>
		/// Returns custom water names first, with counts matched by name, then known bodies
		/// referenced by trips, with counts matched by id. Each item costs two count queries, and
		/// missing rows are not downloaded here, unlike in GetTrip.
		/// </summary>
		public ServiceResult<IEnumerable<BodyOfWaterItemModel>> GetBodiesOfWater()
		{
			var bodyOfWatersResult = _tripRepository.GetCustomBodiesOfWater();
			if (bodyOfWatersResult.Failure)
				return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsFailure(bodyOfWatersResult.FailureMessage);

			var models = bodyOfWatersResult.Payload
				.Select(bow => new BodyOfWaterItemModel(bow))
				.ToList();
			
			foreach (var bow in models)
			{
				var tripCountResult = _tripRepository.GetTripCountForBodyOfWater(bow.Name);
				if (tripCountResult.Failure)
					return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsFailure(tripCountResult.FailureMessage);

				var catchCountResult = _tripRepository.GetTripCatchCountForBodyOfWater(bow.Name);
				if (catchCountResult.Failure)
					return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsFailure(catchCountResult.FailureMessage);
				
				bow.TripCount = tripCountResult.Payload;
				bow.CatchCount = catchCountResult.Payload;
			}
	
			var bodyOfWaterIdsResult = _tripRepository.GetBodyOfWaterIds();
			if (bodyOfWaterIdsResult.Failure)
				return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsFailure(bodyOfWaterIdsResult.FailureMessage);

			var bodiesOfWaterResult = _bodyOfWaterRepository.Get(bodyOfWaterIdsResult.Payload);
			if (bodiesOfWaterResult.Failure)
				return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsFailure(bodiesOfWaterResult.FailureMessage);
			
			// Each stored row is turned into a model whose Location is built from the row's
			// latitude and longitude.
			var bodiesOfWater = bodiesOfWaterResult.Payload.Select(bow => new BodyOfWaterItemModel(bow.Id, bow.Name, bow.ImageUrl, new JalvoTro.Web.Api.Models.Location {Latitude = bow.Latitude, Longitude = bow.Longitude})).ToArray();
			
			foreach (var bow in bodiesOfWater)
			{
				// Id is always set here because these models were built from stored rows with an
				// id.
				var tripCountResult = _tripRepository.GetTripCountForBodyOfWater(bow.Id.Value);
				if (tripCountResult.Failure)
					return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsFailure(tripCountResult.FailureMessage);

				var catchCountResult = _tripRepository.GetTripCatchCountForBodyOfWater(bow.Id.Value);
				if (catchCountResult.Failure)
					return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsFailure(catchCountResult.FailureMessage);
				
				bow.TripCount = tripCountResult.Payload;
				bow.CatchCount = catchCountResult.Payload;
			}
			
			// Known bodies are appended after the custom names, so custom entries come first in
			// the list.
			models.AddRange(bodiesOfWater);

			return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsSuccess(models);
		}
		
		/// <summary>
		/// Returns only custom names, with no count queries, so TripCount and CatchCount keep
		/// whatever the model's constructor sets.
		/// </summary>
		public ServiceResult<IEnumerable<BodyOfWaterItemModel>> GetCustomBodiesOfWater()
		{
			var bodyOfWatersResult = _tripRepository.GetCustomBodiesOfWater();
			if (bodyOfWatersResult.Failure)
				return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsFailure(bodyOfWatersResult.FailureMessage);

			var models = bodyOfWatersResult.Payload
				.Select(bow => new BodyOfWaterItemModel(bow))
				.ToList();
			
			return ServiceResult<IEnumerable<BodyOfWaterItemModel>>.IsSuccess(models);
		}
    }
}
