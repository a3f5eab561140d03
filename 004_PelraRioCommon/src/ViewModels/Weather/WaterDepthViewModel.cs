/*
 * Plots water depth as a blue line, with "(ft)" added to the given title.
 */
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Domain;
using OxyPlot;
using System;

namespace PelraRio.Common.ViewModels.Weather
{
    public class WaterDepthViewModel : BaseWeatherGraphViewModel
    {
        /// <summary>
        /// A null depth is skipped when the points are built.
        /// </summary>
        protected override Func<WeatherConditions, float?> ValueFunc => wc => (float?)wc.WaterDepth;
        protected override string Unit => "ft";
        protected override OxyColor Color => OxyColor.Parse("#1c91c0"); // Blue

        public WaterDepthViewModel(string title): base(title)
        {
        }
    }
}
