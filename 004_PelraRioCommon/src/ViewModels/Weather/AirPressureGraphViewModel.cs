/*
 * Plots air pressure readings as a blue line, titled with the given title plus "(mbar)".
 */
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Domain;
using OxyPlot;

namespace PelraRio.Common.ViewModels.Weather
{
    public class AirPressureGraphViewModel : BaseWeatherGraphViewModel
    {
        protected override OxyColor Color => OxyColor.Parse("#1c91c0"); // Blue
        /// <summary>
        /// The float? cast keeps missing readings as null, and the base class leaves nulls out of
        /// the line.
        /// </summary>
        protected override System.Func<WeatherConditions, float?> ValueFunc => wc => (float?)wc.AirPressure;
        protected override string Unit => "mbar";

        public AirPressureGraphViewModel(string title):base(title)
        {
        }
    }
}
