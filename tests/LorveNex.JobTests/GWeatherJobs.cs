using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ApiServer;
using JalvoTro.Web.Api.Models;
using MvvmCross;
using PelraRio;
using PelraRio.LocalStorage;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>G. Weather and water, opened from the map's toolkit.</summary>
    public class WeatherJobs : JobTestBase
    {
        /// <summary>On the Map tab at the given position, opens the toolkit and taps one of its items.</summary>
        async Task OpenToolkitItem(string position, string item)
        {
            await OpenMapTab(position);
            await Do("tap ShowToolkitCommand", "screen");
            await Do($"tap {Row(item)}.Command");
            await WaitFor(() => !(App.Current?.ViewModel is ToolkitViewModel), "the toolkit item's screen");
        }

        /// <summary>The Map tab at the given position, past the tutorial a first visit shows.</summary>
        [Fact]
        public async Task G1_WeatherForecast()
        {
            await SignUpNewAngler("weather");
            await OpenToolkitItem("35.05 -85.31", "Name=\"Weather\"");

            var weather = Current<WeatherToolkitViewModel>();
            Assert.True(weather.HasCurrentConditions);
            Assert.EndsWith("℉", weather.CurrentWeatherViewModel.AirTemp);
            Assert.Matches(@"^\d{1,2}%$", weather.CurrentWeatherViewModel.Humidity); // a fraction below 1 in data.json
            Assert.NotEmpty(weather.Hourly);
            // The screen's list has a row for each hour, built by the head's adapter: hour, temperature, wind.
            var first = weather.Hourly[0];
            await WaitFor(() => App.Screen().Contains($"list weatherHourlyListView ({weather.Hourly.Length})"), "the hourly rows");
            Assert.Contains($"] {first.Hour} | {first.AirTemp} | {first.WindSpeed}", App.Screen());
        }

        [Fact]
        public async Task G2_NearbyWaterGage()
        {
            await SignUpNewAngler("water");
            // No gage chosen yet: the toolkit's Water item opens the list of gages near the device.
            await OpenToolkitItem("35.20 -85.10", "Name=\"Water\"");

            // The list fills from the view's own load of the nearby gages; a tap on a row hands its gage on.
            await WaitFor(() => App.Screen().Contains("Cedar River At Millbrook (1.3 mi)"), "the nearby gages");
            await Do($"tap #{Row("Cedar River At Millbrook (1.3 mi)")}");
            await WaitFor(() => App.Visible.Any(v => v.ViewModel is WaterToolkitViewModel w && w.SelectedGageName != null), "the gage's water data");

            var water = Current<WaterToolkitViewModel>();
            Assert.Equal(("Cedar River at Millbrook", "1240.0", "3.82", "54.3 ℉"), (water.SelectedGageName, water.WaterFlowValue, water.WaterHeightValue, water.WaterTempValue));
            Assert.Equal("03566000", Mvx.IoCProvider.Resolve<IUsgsGageService>().CurrentGageNumber);

            // Another gage, chosen from the Water screen elsewhere: the list opens over it, which then shows that gage (no second main screen).
            await Do("location 44.95 -93.09", "tap SelectWaterGageCommand");
            await WaitFor(() => App.Screen().Contains("Pine Hollow Outlet ("), "the gages near the new position");
            await Do($"tap #{Row("Pine Hollow Outlet (")}");
            await WaitFor(() => App.Current?.ViewModel is WaterToolkitViewModel w && w.SelectedGageName == "Pine Hollow Outlet", "the other gage's water data");
            Assert.Single(App.Presenter.ShownViews, v => v.ViewModel is PelraRio.Common.ViewModels.MainViewModel);
        }

        [Fact]
        public async Task G3_MapLayerFeatureDetails()
        {
            await SignUpNewAngler("layers");
            // The test's own call: the backend holds a verified purchase of this angler (billing answers unpaid otherwise).
            lock (Server.Gate)
                Server.Users[LoginManager.UserId].Subscriptions.Add(new UserSubscriptionModel { SubscriptionProductName = "Premium Yearly", StartDate = DateTimeOffset.Now });
            // The map opened a second time: the process's first map screen loads its map before any position and stalls.
            await OpenMapTab("35.05 -85.31");
            await Do("set BottomNavBar.SelectedTabIndex 0");
            await OpenMapTab();
            await Do("tap MapStyleCommand");
            await WaitFor(() => App.Current?.ViewModel is MapLayersViewModel m && m.MapLayersItems.All(i => i.FeatureIsAvailable), "the layers unlocked");
            var listing = await Do("screen MapLayersItems");
            await Do($"tap MapLayerSelectedCommand #{Row("10 Day Streamflow", listing)}", $"tap MapLayerSelectedCommand #{Row("Eastern NOAA Stations", listing)}");
            // The sheet closes with its layers on a base map's tap (back drops it: the presenter stand-in cancels no dialog fragment).
            listing = await Do("screen EsriBaseMapItems");
            await Do($"tap EsriBaseMapSelectedCommand #{Row("Name=\"Satellite\"", listing)}");
            // The map view follows its view model to the Esri renderer the layers need.
            var esri = Current<FishMapViewModel>().MapService.EsriService;
            await WaitFor(() => esri.SevenDayStreamflowLayer?.IsVisible == true && esri.EastCoastTideStations?.IsVisible == true, "the two layers shown");

            // A tap on a streamflow reach: its details show the feature's attributes.
            const string forecast = "2024-05-01T12:00:00Z";
            await Do("maptap 35.06 -85.30 layer=National Water Model Maximum Flow (10 Day Forecast) egdb.dbo.LargeScale_v2.gnis_name=Cedar River "
                     + $"egdb.dbo.medium_term_current.qout=1240.5 egdb.dbo.medium_term_current.qdiff=-12.25 egdb.dbo.medium_term_current.velocity=0.8 egdb.dbo.medium_term_current.timevalue={forecast}");
            await WaitFor<SevenDayStreamflowDetailsVieweModel>();
            var flow = Current<SevenDayStreamflowDetailsVieweModel>();
            Assert.Equal(("Cedar River", 1240.5.ToString(), (-12.25).ToString(), 0.8.ToString(), DateTimeOffset.Parse(forecast).ToString("g")),
                (flow.Name, flow.FlowCfs, flow.Deviation, flow.AverageVelocity, flow.ForecastDate));
            await Do("back");

            // A tap on a tide station opens the station's page at the link among its attributes.
            var shown = await Do("maptap 35.04 -85.32 layer=Eastern NOAA Stations DESCRIPTION=\"<p>The Battery <a href='https://tides.example/stations?id=8518750'>data</a></p>\"");
            Assert.Contains("opens in the browser: https://tides.example/stations?id=8518750", shown);
        }
    }
}
