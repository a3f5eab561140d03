/*
 * Shows current weather, an hourly forecast and a place name for the device's last known position.
 * The constructor resolves the location service. OnCreate inflates the layout, finds the views and
 * reverse-geocodes the last observed location into a "Locality, AdminArea" label. The bindings
 * then push the view model's current weather and hourly array into two properties, and their
 * setters fill the text views and build the hourly list adapter. Those setters use the views found
 * in OnCreate, so they can only update the screen after OnCreate has run. Weather icons come from
 * keyword matching on the summary text.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Locations;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Util;

using PelraRio;
using PelraRio.Common;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using PelraRio.Common.Extensions;

using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Location;

using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.Extensions;


namespace LorveNex.Droid.Views.Fragments.Toolkit
{
    public class WeatherToolkitActivity : ActivityBase<WeatherToolkitViewModel>
    {
        TextView weatherHourlyCurrentTemperature;
        TextView weatherHourlyCurrentLocation;
        TextView weatherHourlyCurrentPrecip;
        ListView weatherHourlyListView;
        WeatherListHourlyAdapter weatherListHourlyAdapter;
        ImageView weatherHourlyCurrentImage;
        TextView weatherHourlyCurrentSummary;

        ImageView weatherCurrentPressureImage;
        TextView weatherCurrentPressureTrend;
        TextView weatherCurrentWindSpeedTxt;
        TextView weatherCurrentWindDirectionTxt;
        TextView weatherCurrentMoonText;

        /// <summary>
        /// Backing fields for the two bound properties HourlyWeather and WeatherViewModel.
        /// </summary>
        DataPointViewModel[] currentHourlyWeather;
        CurrentWeatherViewModel currentWeatherViewModel;

        readonly ILocationService _locationService;

        public WeatherToolkitActivity()
        {
            // The ?? guard turns a null registration into ArgumentNullException, so the activity
            // cannot be built without a location service.
            _locationService = Mvx.IoCProvider.Resolve<ILocationService> () ?? throw new ArgumentNullException("ILocationService");
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.WeatherForecast);

            // A failure while finding views or creating the Geocoder is logged and shown as a
            // toast, and the screen stays open with whatever was assigned before the failure.
            try
            {
                weatherHourlyCurrentPrecip = FindViewById<TextView>(Resource.Id.weatherHourlyCurrentPrecip);
                weatherHourlyCurrentLocation = FindViewById<TextView>(Resource.Id.weatherHourlyCurrentLocation);
                weatherHourlyCurrentTemperature = FindViewById<TextView>(Resource.Id.weatherHourlyCurrentTemperature);
                weatherHourlyListView = FindViewById<ListView>(Resource.Id.weatherHourlyListView);
                weatherHourlyCurrentImage = FindViewById<ImageView>(Resource.Id.weatherHourlyCurrentImage);
                weatherHourlyCurrentSummary = FindViewById<TextView>(Resource.Id.weatherHourlyCurrentSummary);
                weatherCurrentPressureImage = FindViewById<ImageView>(Resource.Id.weatherCurrentPressureImage);
                weatherCurrentPressureTrend = FindViewById<TextView>(Resource.Id.weatherCurrentPressureTrend);
                weatherCurrentWindSpeedTxt = FindViewById<TextView>(Resource.Id.weatherCurrentWindSpeedTxt);
                weatherCurrentWindDirectionTxt = FindViewById<TextView>(Resource.Id.weatherCurrentWindDirectionTxt);
                weatherCurrentMoonText = FindViewById<TextView>(Resource.Id.weatherCurrentMoonText);

                var myLocationSender = new Geocoder(this, Locale.Default);

                var locationText = new StringBuilder();

                // Location failures are only logged and leave the label unset. For example, a null
                // last location or an empty geocoder result, which makes [0] throw, ends up here
                // without showing the toast.
                try
                {
                    var geoLocation = _locationService.LastObservedLocation;
                    // Asks for at most one address, and only the first address is used.
                    var addressesInTexas = myLocationSender.GetFromLocation(geoLocation.Coordinates.Latitude, geoLocation.Coordinates.Longitude, 1).ToList();

                    // For example, Locality "Austin" and AdminArea "Texas" give "Austin, Texas".
                    locationText.Append($"{addressesInTexas[0].Locality}, {addressesInTexas[0].AdminArea}");

                    weatherHourlyCurrentLocation.Text = locationText.ToString();
                }
                catch (Exception e)
                {
                    LoggingService.LogException(e);
                }
                
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex);
                Toast.MakeText(this, "Error Retrieving Weather Forecast", ToastLength.Short).Show();
            }
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // Both bindings target properties whose setters redraw the views, so each view model
            // change refreshes the screen.
            BindingSet.Bind(this).For(v => v.WeatherViewModel).To(vm => vm.CurrentWeatherViewModel);
            BindingSet.Bind(this).For(v => v.HourlyWeather).To(vm => vm.Hourly);

            return true;
        }

        /// <summary>
        /// A null array is ignored and the previous list stays. Otherwise a new adapter is built
        /// for each array, which replaces the old one.
        /// </summary>
        private void HourlyWeatherWasSet(DataPointViewModel[] hourlyWeather)
        {
            if (hourlyWeather == null)
            {
                return;
            }
            
            weatherListHourlyAdapter = new WeatherListHourlyAdapter(this, hourlyWeather, this);

            weatherHourlyListView.Adapter = weatherListHourlyAdapter;
        }

        /// <summary>
        /// A null value leaves the current texts unchanged. Icon must not be null, because
        /// GetWeatherImageResource calls ToLower on it.
        /// </summary>
        void WeatherViewModelWasSet(CurrentWeatherViewModel weatherViewModel)
        {
            if (weatherViewModel == null) 
            {
                return;
            }

            weatherHourlyCurrentPrecip.Text = weatherViewModel.PrecipProbability;
            weatherHourlyCurrentTemperature.Text = weatherViewModel.AirTemp;

            weatherHourlyCurrentImage.SetImageResource(GetWeatherImageResource(weatherViewModel.Icon));

            weatherHourlyCurrentSummary.Text = weatherViewModel.Summary;

            weatherCurrentWindSpeedTxt.Text = weatherViewModel.WindSpeed;
            weatherCurrentWindDirectionTxt.Text = weatherViewModel.WindBearing;
            weatherCurrentMoonText.Text = weatherViewModel.MoonPhase;

            // Any trend other than Rising or Falling shows the steady arrow and "Steady", the same
            // as Steady.
            switch (weatherViewModel.PressureTrend)
            {
                case JalvoTro.Web.Api.Models.Weather.BarometricPressureTrend.Rising:
                    weatherCurrentPressureImage.SetImageResource(Resource.Drawable.ptArrowUp);
                    weatherCurrentPressureTrend.Text = "Rising";
                    break;
                case JalvoTro.Web.Api.Models.Weather.BarometricPressureTrend.Falling:
                    weatherCurrentPressureImage.SetImageResource(Resource.Drawable.ptArrowDown);
                    weatherCurrentPressureTrend.Text = "Falling";
                    break;
                case JalvoTro.Web.Api.Models.Weather.BarometricPressureTrend.Steady:
                    weatherCurrentPressureImage.SetImageResource(Resource.Drawable.ptArrowSteady);
                    weatherCurrentPressureTrend.Text = "Steady";
                    break;
                default:
                    weatherCurrentPressureImage.SetImageResource(Resource.Drawable.ptArrowSteady);
                    weatherCurrentPressureTrend.Text = "Steady";
                    break;
            }
        }

        /// <summary>
        /// Closes the screen through the view model's CloseCommand.
        /// </summary>
        public void BackButtonPressed() 
        {
            ViewModel.CloseCommand.Execute();
        }

        /// <summary>
        /// Lowercases the description and tests keyword groups in a fixed order, and the first
        /// group that matches decides the icon. For example, "Partly Cloudy Night" goes to
        /// mostly_cloudy_night, and "Clear" goes to sun. A null description throws.
        /// </summary>
        public static int GetWeatherImageResource(string weatherDescription)
        {
            int defaultImage = Resource.Mipmap.wind;

            var weatherDescriptionLowercase = weatherDescription.ToLower();

            if (weatherDescriptionLowercase.Contains("sunny") || weatherDescriptionLowercase.Contains("clear"))
            {
                // "night" picks the night version only within the sunny/clear group, so "Clear
                // Night" gives mostly_clear_night.
                if (weatherDescriptionLowercase.Contains("night"))
                {
                    defaultImage = Resource.Mipmap.mostly_clear_night;
                }
                else
                {
                    defaultImage = Resource.Mipmap.sun;
                }
            }
            else if (weatherDescriptionLowercase.Contains("cloudy") || weatherDescriptionLowercase.Contains("fair"))
            {
                if (weatherDescriptionLowercase.Contains("night"))
                {
                    defaultImage = Resource.Mipmap.mostly_cloudy_night;
                }
                else
                {
                    defaultImage = Resource.Mipmap.cloudy;
                }
            }
            else if (weatherDescriptionLowercase.Contains("showers") || weatherDescriptionLowercase.Contains("rain"))
            {
                // A mixed description such as "Rain and Snow" matches the rain group first and
                // then gets the snow icon here.
                if (weatherDescriptionLowercase.Contains("snow"))
                {
                    defaultImage = Resource.Mipmap.mostly_cloudy_snow;
                }
                else
                {
                    defaultImage = Resource.Mipmap.rain_with_clouds;
                }
            }
            else if (weatherDescriptionLowercase.Contains("snow"))
            {
                defaultImage = Resource.Mipmap.mostly_cloudy_snow;
            }
            else if (weatherDescriptionLowercase.Contains("thunderstorm"))
            {
                // This is reached only if no earlier keyword matched. "Thunderstorm" alone gives
                // this icon, but "Thunderstorm with rain" has already taken the rain branch.
                defaultImage = Resource.Mipmap.thunderstorm;
            }
            else if (weatherDescriptionLowercase.Contains("fog"))
            {
                defaultImage = Resource.Mipmap.fog;
            }

            // Wind is the fallback when no keyword matches, as with "Windy" or "Haze".
            return defaultImage;
        }

        /// <summary>
        /// This is a binding target: setting it stores the array and rebuilds the hourly list.
        /// </summary>
        public DataPointViewModel[] HourlyWeather 
        { 
            get => currentHourlyWeather;
            set
            {
                currentHourlyWeather = value;
                HourlyWeatherWasSet(value);
            }
        }

        /// <summary>
        /// This is a binding target: setting it stores the value and refills the current-weather
        /// views.
        /// </summary>
        public CurrentWeatherViewModel WeatherViewModel
        { 
            get => currentWeatherViewModel;
            set
            {
                currentWeatherViewModel = value;
                WeatherViewModelWasSet(value);
            }
        }
    }
}
