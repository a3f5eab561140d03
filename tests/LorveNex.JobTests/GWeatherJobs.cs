using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MvvmCross;
using PelraRio.Common.Models.Mapping.EsriLayerItems;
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
        }

        [Fact]
        public async Task G3_GageFeatureDetailsFromTheMapLayer()
        {
            await SignUpNewAngler("gage");
            await OpenMapTab("35.05 -85.31");
            // The map renderer reports a tap on a gage feature of the USGS layer, with the feature's attributes.
            var feature = new USGSGageLayerItem(new Dictionary<string, object>
            {
                ["name"] = "Pine Hollow Outlet", ["org"] = "USGS", ["flow_cfs"] = 8800.0, ["stage_ft"] = 6.1,
            });
            await Current<FishMapViewModel>().USGSGageSelectedCommand.ExecuteAsync(feature);
            await WaitFor<USGSGageDetailViewModel>();

            var details = Current<USGSGageDetailViewModel>();
            Assert.Equal(("Pine Hollow Outlet", "[USGS]", "8800", "6.1"), (details.Name, details.DataSource, details.FlowCfs, details.HeightInFeet));
            Assert.Equal("--", details.LastUpdatedText);
            Assert.True(details.NoGraphImageFound);
        }
    }
}
