/*
 * Builds the current weather conditions for a trip. It sends the last observed location, the
 * trip's server id, the gage number and any fresh sensor water temperature and depth to the
 * weather API, then stores the result locally. When there is no location, no network or no
 * successful reply, it falls back to conditions built only from the sensor readings.
 * GetCurrentConditions is a lighter path that asks the API for weather at a freshly requested
 * location and saves nothing. All dependencies come from the IoC container when the service is
 * constructed.
 */
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Ralvitor;
using PelraRio.Domain;
using PelraRio.LocalStorage.Repository;
using MvvmCross;
using MvvmCross.Plugin.Location;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity;

namespace PelraRio.Common.Services.WeatherData
{
    public class WeatherDataService
    {
        private readonly ILocationService _locationService;
        private readonly IDeviceSpecific _deviceSpecific;
        private readonly ApiService _apiService;
        private readonly WeatherConditionsRepository _weatherConditionsRepository;
        private readonly IRalvitorService _ralvitorService;
        private CancellationTokenSource CancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// A sensor temperature counts only if both value and timestamp are set and the reading is
        /// under 300 seconds old; for example, a reading 4 minutes old is used and one 6 minutes
        /// old gives null.
        /// </summary>
        private double? _currentWaterTemp =>
            _ralvitorService.WaterTemp != null && _ralvitorService.WaterTempTimestamp != null &&
            (System.DateTime.Now - _ralvitorService.WaterTempTimestamp.Value) < System.TimeSpan.FromSeconds(300)
            ? _ralvitorService.WaterTemp
            : null;

        /// <summary>
        /// Same 300-second freshness rule as the temperature, applied to the depth reading and its
        /// timestamp.
        /// </summary>
        private double? _currentWaterDepth =>
            _ralvitorService.WaterDepth != null && _ralvitorService.WaterDepthTimestamp != null &&
            (System.DateTime.Now - _ralvitorService.WaterDepthTimestamp.Value) < System.TimeSpan.FromSeconds(300)
            ? _ralvitorService.WaterDepth
            : null;


        public WeatherDataService()
        {
            // Each resolved dependency is checked for null, so a null result fails here rather
            // than on first use.
            _deviceSpecific = Mvx.IoCProvider.Resolve<IDeviceSpecific>() ?? throw new System.ArgumentNullException(nameof(IDeviceSpecific));
            _locationService = Mvx.IoCProvider.Resolve<ILocationService>() ?? throw new System.ArgumentNullException(nameof(ILocationService));
            _apiService = Mvx.IoCProvider.Resolve<ApiService>()            ?? throw new System.ArgumentNullException(nameof(ApiService));
            _weatherConditionsRepository = Mvx.IoCProvider.Resolve<WeatherConditionsRepository>() ?? throw new System.ArgumentNullException(nameof(WeatherConditionsRepository));
            _ralvitorService = Mvx.IoCProvider.Resolve<IRalvitorService>()  ?? throw new System.ArgumentNullException(nameof(IRalvitorService));
        }

        public WeatherConditions CurrentConditions { get; private set; }

        public bool HasWeatherData => CurrentConditions != null;

        public async Task UpdateWeatherData(Trip trip, string currentGageNumber)
        {
            var currentConditionTime = System.DateTimeOffset.Now;
            // Cleared first, so HasWeatherData is false while the update runs and stays false if
            // neither path below sets it.
            CurrentConditions = null;

            // Read once, so the API call and the fallback use the same readings even if a new
            // sensor value arrives during the await.
            var currentTemp = _currentWaterTemp;
            var currentDepth = _currentWaterDepth;
            
            var locationForWeather = _locationService.LastObservedLocation;
            if (locationForWeather != null && HasNetworkConnectivity())
            {

                // trip must be non-null here; it is read only on this path.
                var result = await _apiService.GetCurrentWeather(
                    locationForWeather.Coordinates, 
                    trip.ServerId, 
                    currentGageNumber,
                    currentTemp != null ? (decimal?) currentTemp.GetValueOrDefault() : null,
                    currentDepth != null ? (decimal?) currentDepth.GetValueOrDefault() : null);

                if (result.Success && result.Payload != null)
                {
                    CurrentConditions = result.Payload.ToDomain();
                    // The converted record is inserted only when it carries a server id, and the
                    // local row id from a successful insert is copied back onto CurrentConditions.
                    var dwc = CurrentConditions.ToData();

                    if (dwc.ServerId != null)
                    {
                        var insertResult = _weatherConditionsRepository.Insert(dwc);
                        if (insertResult.Success)
                            CurrentConditions.Id = insertResult.Payload;
                    }
                    // A successful reply ends the method, so the sensor-only fallback below never
                    // replaces API data.
                    return;
                }
            }

            // is we have the ralvitor data (temp or depth) then save that information to the trip for analysis.
            if ((currentTemp != null) || (currentDepth != null))
            {
                // Built as the local-storage model and converted to the domain type; this path
                // does not insert it into the repository.
                var dwc = new LocalStorage.Models.WeatherConditions
                {
                    WaterDepth = currentDepth != null ? (decimal?)currentDepth.GetValueOrDefault() : null,
                    WaterTemp = currentTemp != null ? (decimal?)currentTemp.GetValueOrDefault() : null
                };
                CurrentConditions = dwc.ToDomain();
            }
        }

        private bool HasNetworkConnectivity() => CrossConnectivity.Current.IsConnected;

        public async Task<WeatherConditions> GetCurrentConditions()  
        {
            // Starts location updates and forces a fresh fix, but the last observed location can
            // still be null, and then the method returns null.
            _locationService.Start("To Show Weather on Watch");
            _locationService.ForceGetLatestLocation();
            var location = _locationService.LastObservedLocation;
            if (location == null) return null;

            var currentConditionsResult = await _apiService.GetCurrentWeather(location.Coordinates);
            // A failed reply gives null; this path makes no network check before calling the API.
            if (currentConditionsResult.Failure)
                return null;

            return currentConditionsResult.Payload.ToDomain();
        }
    }
}
