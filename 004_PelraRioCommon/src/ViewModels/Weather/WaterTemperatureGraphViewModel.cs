/*
 * Plots water temperature in purple, titled with the given title plus "(°F)".
 */
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Domain;
using OxyPlot;

namespace PelraRio.Common.ViewModels.Weather
{
    public class WaterTemperatureGraphViewModel : BaseWeatherGraphViewModel
    {
        protected override OxyColor Color => OxyColor.Parse("#43459d"); // Purple
        /// <summary>
        /// Null temperatures drop out of the line, but their timestamps still widen the time axis.
        /// </summary>
        protected override System.Func<WeatherConditions, float?> ValueFunc => wc => (float?)wc.WaterTemp;
        protected override string Unit => "°F";

        public WaterTemperatureGraphViewModel(string title):base(title)
        {
        }
    }
}
