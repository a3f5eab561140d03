/*
 * Plots wind speed as a red-orange line, with "(mph)" appended to the given title.
 */
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Domain;
using OxyPlot;

namespace PelraRio.Common.ViewModels.Weather
{
    public class WindSpeedGraphViewModel : BaseWeatherGraphViewModel
    {
        protected override OxyColor Color => OxyColor.Parse("#e2431d"); // Red Orange
        /// <summary>
        /// Readings that lack a wind value are not plotted.
        /// </summary>
        protected override System.Func<WeatherConditions, float?> ValueFunc => wc => (float?)wc.Wind;
        protected override string Unit => "mph";

        public WindSpeedGraphViewModel(string title):base(title)
        {
        }
    }
}
