/*
 * Reads, saves and backfills the weather conditions recorded for a trip. It uses a repository, the
 * API service and an upload queue, all resolved from the IoC container. Readings taken on the
 * device are stamped with the current time and queued for upload. Readings from the server keep
 * their own timestamp, are skipped if a row with the same server id already exists, and are never
 * queued. It also reports a trip's sync state and checks whether the saved readings leave time
 * gaps.
 */
using JalvoTro.Web.Api.Models.WeatherConditions;

using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.LocalStorage.Repository;

using MvvmCross;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Data
{
    public class WeatherConditionsDataService
    {
        /// <summary>
        /// The largest gap allowed between trip start and the first usable reading, and between the
        /// last usable reading and trip end.
        /// </summary>
        private static readonly TimeSpan _endpointInterval = TimeSpan.FromMinutes(1);
        /// <summary>
        /// The largest gap allowed between two consecutive usable readings.
        /// </summary>
        private static readonly TimeSpan _weatherInterval = TimeSpan.FromMinutes(10);

        private readonly WeatherConditionsRepository _weatherConditionsRepository;
        private readonly Api.ApiService _apiService;
        private readonly Sync.DataUploadService _uploader;

        /// <summary>
        /// Throws if the container returns null for any of the three dependencies.
        /// </summary>
        public WeatherConditionsDataService()
        {
            _weatherConditionsRepository = Mvx.IoCProvider.Resolve<WeatherConditionsRepository>() ?? throw new ArgumentNullException(nameof(WeatherConditionsRepository));
            _apiService = Mvx.IoCProvider.Resolve<Api.ApiService>() ?? throw new ArgumentNullException(nameof(Api.ApiService));
            _uploader = Mvx.IoCProvider.Resolve<Sync.DataUploadService>() ?? throw new ArgumentNullException(nameof(Sync.DataUploadService));
        }

        /// <summary>
        /// The Select is lazy, so each stored record is converted to a domain object only when the
        /// caller enumerates the result.
        /// </summary>
        public ServiceResult<IEnumerable<Domain.WeatherConditions>> GetConditionsForTrip(long localTripId)
        {
            try
            {
                var dataRequest = _weatherConditionsRepository.GetWeatherConditionsForTrip(localTripId);
                if (dataRequest.Failure)
                    return ServiceResult<IEnumerable<Domain.WeatherConditions>>.IsFailure(dataRequest.FailureMessage);

                var localConditions = dataRequest.Payload
                    .Select(wc => wc.ToDomain());

                return ServiceResult<IEnumerable<Domain.WeatherConditions>>.IsSuccess(localConditions);
            }
            catch (Exception e)
            {
                return ServiceResult<IEnumerable<Domain.WeatherConditions>>.IsFailure(e.Message);
            }
        }
        /// <summary>
        /// A reading with a ServerId counts as incoming from the API. An incoming reading already
        /// stored under that server id returns success without inserting, and a failed existence
        /// check is returned as is.
        /// </summary>
        public ServiceResult SaveWeatherConditions(Domain.WeatherConditions weather, int tripId)
        {
            try
            {
                if (weather is null)
                    throw new ArgumentNullException(nameof(weather));

                // Attempt to pull from API, so we should double check that we don't already have this locally
                bool incoming = weather.ServerId.HasValue;
                if (incoming)
                {
                    var existingWeatherCheck = _weatherConditionsRepository.ExistsByServerId(weather.ServerId.Value);
                    if (existingWeatherCheck.Success && existingWeatherCheck.Payload)
                        return ServiceResult.IsSuccess();
                    if (existingWeatherCheck.Failure)
                        return existingWeatherCheck;
                }


                // Timestamp and LastUpdated are both overwritten with this one value, replacing
                // what ToData wrote. A device reading gets the time of saving; an incoming reading
                // keeps the server's time.
                var timestamp = incoming ? weather.Timestamp : DateTimeOffset.Now;

                var dataWeather = weather.ToData();

                dataWeather.TripId = tripId;
                dataWeather.Timestamp = timestamp.Ticks;
                dataWeather.TimestampDto = timestamp.ToStringWithMs();
                dataWeather.LastUpdated = timestamp.Ticks;
                dataWeather.LastUpdatedDto = timestamp.ToStringWithMs();
                // Only device readings are flagged for sync, so readings that came from the server
                // are not uploaded back.
                dataWeather.ShouldSync = !incoming;

                var insertRequest = _weatherConditionsRepository.Insert(dataWeather);

                if (insertRequest.Success)
                {
                    // The new local Id is copied back to the caller's object only when the insert
                    // succeeds.
                    weather.Id = dataWeather.Id;
                }

                if (dataWeather.ShouldSync)
                {
                    // The upload queue entry is keyed by the storage record's Id and the trip id.
                    _uploader.Enqueue(typeof(Domain.WeatherConditions), dataWeather.Id, tripId);
                }

                return insertRequest;
            }
            catch (Exception e)
            {
                string message = $"{nameof(WeatherConditionsDataService)}.{nameof(SaveWeatherConditions)} | {e.Message}";
                LoggingService.LogException(e, message);
                return ServiceResult.IsFailure(message);
            }
        }

        /// <summary>
        /// Fetches the backfilled readings for the server-side trip id and saves each one under the
        /// local trip id, stopping at the first failed save. Cancellation is checked between steps.
        /// The resulting exception is caught below and returned as a failure message, not rethrown.
        /// </summary>
        public async Task<ApiServiceResult<IEnumerable<Domain.WeatherConditions>>> GetUpdatedWeatherConditionsForTrip(long localTripId, long tripServerId, CancellationToken cancellationToken = default)
        {
            try
            {
                var apiRequest = await _apiService.GetBackfilledWeatherConditionsForTrip(tripServerId, cancellationToken);
                if (apiRequest.Failure)
                    return ApiServiceResult<IEnumerable<Domain.WeatherConditions>>.IsFailure(apiRequest);
                cancellationToken.ThrowIfCancellationRequested();

                var weatherConditionsFromApi = apiRequest.Payload
                    .Select(wc => wc.ToDomain());
                cancellationToken.ThrowIfCancellationRequested();

                // Save to local storage
                foreach (var domainWeather in weatherConditionsFromApi)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // localTripId is narrowed to int because SaveWeatherConditions takes an int
                    // trip id.
                    var saveWeatherConditionRequest = SaveWeatherConditions(domainWeather, (int)localTripId);
                    if (saveWeatherConditionRequest.Failure)
                        return ApiServiceResult<IEnumerable<Domain.WeatherConditions>>.IsFailure(saveWeatherConditionRequest.FailureMessage);
                }

                // When the API result carries no status code, OK is reported.
                return ApiServiceResult<IEnumerable<Domain.WeatherConditions>>.IsSuccess(weatherConditionsFromApi, apiRequest.StatusCode ?? System.Net.HttpStatusCode.OK);
            }
            catch (Exception e)
            {
                return ApiServiceResult<IEnumerable<Domain.WeatherConditions>>.IsFailure(e.Message);
            }
        }

        /// <summary>
        /// The first flag is true when no reading still needs syncing, and the second is true when
        /// any reading failed to sync. A trip with no readings therefore gives true and false.
        /// </summary>
        public ServiceResult<TripItemsSyncStatus> ItemsSyncStatusForTrip(int tripId)
        {
            var weatherRequest = _weatherConditionsRepository.GetWeatherConditionsForTrip(tripId);
            if (weatherRequest.Failure)
                return ServiceResult<TripItemsSyncStatus>.IsFailure(weatherRequest);

            var items = weatherRequest.Payload;

            TripItemsSyncStatus itemsState = new TripItemsSyncStatus(
                !items.Any(t => t.ShouldSync),
                items.Any(t => t.DidFailToSync));

            return ServiceResult<TripItemsSyncStatus>.IsSuccess(itemsState);
        }

        /// <summary>
        /// Only readings with both air pressure and wind are considered. All comparisons are
        /// strict, so a gap of exactly the interval is not a gap.
        /// </summary>
        public static bool TripHasWeatherGaps(Domain.Trip trip, IEnumerable<Domain.WeatherConditions> conditions)
        {
            // If we didn't manage to pull any conditions that look like they're for a full saved sesion, then return as a gap
            List<Domain.WeatherConditions> orderedConditions = conditions
                .OrderBy(c => c.Timestamp)
                .Where(c => c.AirPressure.HasValue && c.Wind.HasValue)
                .ToList();

            // Missing all conditions
            if (!orderedConditions.Any())
                return true;

            // Check for a gap between when the trip was started and when the first observed conditions
            if (orderedConditions.First().Timestamp - trip.TripStart > _endpointInterval)
                return true;

            // Check for a gap between when the trip was ended and when the last observed conditions
            if(trip.TripEnd - orderedConditions.Last().Timestamp > _endpointInterval)
                return true;

            // Check for gaps in between
            for ( int i=0; i < orderedConditions.Count - 1; i++)
            {
                // Example: for readings at 10:00:30, 10:09 and 10:25, the step from 10:09 to 10:25
                // is 16 minutes. That is more than 10, so the trip reports a gap.
                if (orderedConditions[i + 1].Timestamp - orderedConditions[i].Timestamp > _weatherInterval)
                {
                    return true;
                }
            }

            // No large gaps detected
            return false;
        }
    }
}
