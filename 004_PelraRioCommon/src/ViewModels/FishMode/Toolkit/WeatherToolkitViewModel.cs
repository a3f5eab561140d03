/*
 * Loads a weather forecast for the last observed location when the view model is initialized. It
 * builds a current-conditions entry and a list of upcoming hourly entries from that forecast.
 * DataPointViewModel formats one forecast data point for display. It keeps the whole forecast so
 * it can compare pressure with the next hourly point. CurrentWeatherViewModel is the same
 * formatter applied to the forecast's current point. A missing location or a failed download is
 * reported as a message, and cancellation when the view is destroyed is silently ignored.
 */
using JalvoTro.Web.Api.Models.Weather;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Device;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.Logbook;
using Microsoft.Extensions.DependencyInjection;
using MvvmCross;
using MvvmCross.Commands;
using Plugin.Permissions.Abstractions;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class WeatherToolkitViewModel : ViewModelBase
    {
        private readonly ApiService _apiService;
        private readonly ILocationService _locationService;
        private Forecast? _forecast;
        private DataPointViewModel[]? _hourly;
        private CurrentWeatherViewModel? _currentWeatherViewModel;

        public WeatherToolkitViewModel()
        {
            // Both services come from the MvvmCross IoC container. A null from the container
            // throws at once, so later code can use them without checks.
            _apiService = Mvx.IoCProvider.Resolve<ApiService>() ?? throw new ArgumentNullException("ApiService");
            _locationService = Mvx.IoCProvider.Resolve<ILocationService>() ?? throw new ArgumentNullException("ILocationService");
        }

        public string Title
        {
            get { return "WEATHER"; }
        }

        public IMvxAsyncCommand NoDataOkCommand
        {
            get
            {
                return new MvxAsyncCommand(HandleNoDataOkButton);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            var location = _locationService.LastObservedLocation;
            // Without a location nothing is fetched, so CurrentWeatherViewModel stays null and
            // HasCurrentConditions is false.
            if (location == null)
            {
                await RunOnUIThread(() => InvokeShowMessage("Location Unknown", "Try again once your location is known"));
                return;
            }

            try
            {
                // The base class's view-destroyed token is passed in. If the view goes away
                // mid-download, the resulting OperationCanceledException is caught below.
                var forecastResult = await _apiService.GetForecast(location.Coordinates, ViewDestroyedCancellationTokenSource.Token);

                if (forecastResult.Failure)
                {
                    await RunOnUIThread(() => InvokeShowMessage("Server Error", "Failed to download forecast.  Please try again later."));
                    return;
                }
                _forecast = forecastResult.Payload;
                CurrentWeatherViewModel = new CurrentWeatherViewModel(_forecast);
                // Only hours later than now are kept. Each one is wrapped together with the whole
                // forecast so that it can look ahead for its pressure trend.
                Hourly = _forecast.Hourly.SafeToArray().Where(h => h.Time > DateTimeOffset.Now).Select(h => new DataPointViewModel(_forecast, h)).ToArray();
            }
            catch (OperationCanceledException)
            {
                /*Process abandoned */
            }
        }



        /// <summary>
        /// Derived from CurrentWeatherViewModel and raises no change notification of its own.
        /// </summary>
        public bool HasCurrentConditions
        {
            get { return CurrentWeatherViewModel != null; }
        }

        /// <summary>
        /// Closes this screen first and then navigates to the logbook.
        /// </summary>
        private async Task HandleNoDataOkButton()
        {
            await CloseAsync();
            await this.ShowViewModelAsync<LogbookViewModel>();
        }

        public DataPointViewModel[]? Hourly
        {
            get { return _hourly; }
            set { SetProperty(ref _hourly, value); }
        }

        public CurrentWeatherViewModel? CurrentWeatherViewModel
        {
            get { return _currentWeatherViewModel; }
            set { SetProperty(ref _currentWeatherViewModel, value); }
        }
    }

    public class DataPointViewModel
    {
        private readonly Forecast? _forecast;
        protected readonly DataPoint? Currently;

        public DataPointViewModel(Forecast forecast, DataPoint currently)
        {
            Currently = currently;
            _forecast = forecast;
        }

        public string Hour
        {
            // The point's time is converted to local time and shown as a short time. A null point
            // shows an empty string.
            get { return Currently?.Time.DateTime.ToLocalTime().ToShortTimeString() ?? string.Empty; }
        }

        public string AirTemp
        {
            // The "###" format rounds to a whole number and prints nothing for zero, so 71.6 gives
            // "72 ℉" while 0 or a null value gives " ℉".
            get { return $"{Currently?.AirTemp:###} ℉"; }
        }

        public string WindSpeed
        {
            get { return $"{Currently?.WindSpeed:0}mph"; }
        }

        public string WindBearing
        {
            get { return Currently?.WindBearing == null ? string.Empty : Utilities.DegreesToCardinal(Currently.WindBearing.Value); }
        }

        public string? Icon
        {
            get { return Currently?.Icon; }
        }

        public string? Summary
        {
            get { return Currently?.Summary; }
        }

        public string MoonPhase
        {
            // A null moon phase is still passed to the calculator, which decides what name to show
            // for it.
            get { return MoonPhaseCalculator.PhaseName(MoonPhaseCalculator.MoonPhaseByPercentage(Currently?.MoonPhase)); }
        }

        public string Pressure
        {
            // Invariant culture keeps a dot as the decimal separator, so 1013.27 shows as "1013.3"
            // in any locale.
            get { return Currently?.Pressure == null ? string.Empty : $"{Currently.Pressure.Value.ToString("0.0", CultureInfo.InvariantCulture)}"; }
        }

        public string Humidity
        {
            // The "0%" format multiplies by 100 using the current culture, so 0.65 shows as "65%".
            get { return Currently?.Humidity == null ? string.Empty : $"{Currently.Humidity:0%}"; }
        }

        public string PrecipProbability
        {
            // "P0" with invariant culture gives whole percents with a space, so 0.3 shows as "30
            // %".
            get { return Currently?.PrecipProbability == null ? string.Empty : $"{Currently.PrecipProbability.Value.ToString("P0", CultureInfo.InvariantCulture)}"; }
        }


        public BarometricPressureTrend PressureTrend
        {
            get
            {
                // The trend compares this point with the first hourly point after its time, and
                // changes of 0.1 or less count as steady. For example, 1012.0 followed by 1012.3
                // is Rising. A missing forecast, point, later hour or pressure value also gives
                // Steady, because a comparison involving null is false.
                if (_forecast == null || Currently == null) return BarometricPressureTrend.Steady;
                var hr = _forecast.Hourly.SafeToArray().FirstOrDefault(t => t.Time > Currently.Time);
                if (hr == null)
                {
                    return BarometricPressureTrend.Steady;
                }

                if (hr.Pressure - Currently.Pressure > 0.1f)
                {
                    return BarometricPressureTrend.Rising;
                }
                if (Currently.Pressure - hr.Pressure > 0.1f)
                {
                    return BarometricPressureTrend.Falling;
                }
                return BarometricPressureTrend.Steady;
            }
        }
    }

    public class CurrentWeatherViewModel : DataPointViewModel
    {
        /// <summary>
        /// The forecast must be non-null because its Currently point is read here, and that point
        /// becomes the one that is formatted.
        /// </summary>
        public CurrentWeatherViewModel(Forecast forecast) : base(forecast, forecast.Currently) { }
    }
}
