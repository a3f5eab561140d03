/*
 * Plots water gauge height as a blue line, titled with "(ft)" after the given title.
 */
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Domain;
using OxyPlot;
using System;

namespace PelraRio.Common.ViewModels.Weather
{
    public class WaterGageHeightGraphViewModel : BaseWeatherGraphViewModel
    {
        /// <summary>
        /// Reads WaterGauge, and a null reading is skipped in the plot.
        /// </summary>
        protected override Func<WeatherConditions, float?> ValueFunc => wc => (float?)wc.WaterGauge;
        protected override string Unit => "ft";
        protected override OxyColor Color => OxyColor.Parse("#1c91c0"); // Blue
        public WaterGageHeightGraphViewModel(string title) : base(title)
        {
        }
    }
}
