/*
 * Plots air temperature readings in green, with the graph title made from the given title followed
 * by "(°F)".
 */
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Domain;
using OxyPlot;
using System;
using System.Security.Principal;

namespace PelraRio.Common.ViewModels.Weather
{
    public class AirTemperatureGraphViewModel : BaseWeatherGraphViewModel
    {
        protected override OxyColor Color => OxyColor.Parse("#6f9654"); // Green
        /// <summary>
        /// Null readings stay null after the cast and are left out of the plotted line.
        /// </summary>
        protected override System.Func<WeatherConditions, float?> ValueFunc => wc => (float?)wc.AirTemp;
        protected override string Unit => "°F";

        public AirTemperatureGraphViewModel(string title):base(title)
        {
        }
    }
}
