/*
 * Plots water flow as a blue line; the given title is shown with "(cfs)" appended.
 */
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Domain;
using OxyPlot;

namespace PelraRio.Common.ViewModels.Weather
{
    public class WaterFlowGraphViewModel : BaseWeatherGraphViewModel
    {
        protected override OxyColor Color => OxyColor.Parse("#1c91c0"); // Blue
        /// <summary>
        /// Readings without a flow value are left out of the line.
        /// </summary>
        protected override System.Func<WeatherConditions, float?> ValueFunc => wc => (float?)wc.WaterFlow;
        protected override string Unit => "cfs";

        public WaterFlowGraphViewModel(string title): base(title)
        {
        }
    }
}
