/*
 * Builds an OxyPlot line chart of one measurement over time from weather readings. Subclasses
 * supply the measurement through ValueFunc, along with Unit and Color. Each SetDataPoints call
 * replaces PlotModel with a fresh titled model and sets IsEmpty and IsLoading. When any reading
 * has a value, it also adds a time axis, a value axis and one series.
 */
using PelraRio.Common.Extensions;
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Domain;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.Common.ViewModels.Weather
{
    public abstract class BaseWeatherGraphViewModel : BaseGraphViewModel
    {
        /// <summary>
        /// Combined with Unit on every SetDataPoints call, so "Wind" and "mph" give "Wind (mph)".
        /// </summary>
        private string _title;

        protected abstract Func<WeatherConditions,float?> ValueFunc { get; }
        protected abstract string Unit { get; }
        /// <summary>
        /// Formats a timestamp as hour, minutes and AM/PM, so 14:05 gives "2:05 PM".
        /// </summary>
        protected virtual Func<WeatherConditions, string> LabelFunc => wc => wc.Timestamp.ToString("h:mm tt");
        protected virtual MarkerType MarkerType => MarkerType.Circle;
        protected virtual double MarkerSize => 3;

        protected BaseWeatherGraphViewModel(string title)
        {
            // Stays true until the first SetDataPoints call sets it.
            IsLoading = true;
            _title = title;
        }

        public void SetDataPoints(IEnumerable<WeatherConditions> weatherConditions,bool setLoadingIfEmpty=false)
        {
            // Created before the checks, so even an empty result has a titled, borderless plot
            // with no axes or series.
            PlotModel = new PlotModel
            {
                Title = _title + " (" + Unit + ")",
                TitleFontSize = 12,
                PlotAreaBorderThickness = new OxyThickness(0)
            };

            // Null and empty input share one outcome; setLoadingIfEmpty lets a caller keep the
            // loading state.
            if (weatherConditions is null || !weatherConditions.Any())
            {
                IsEmpty = true;
                IsLoading = setLoadingIfEmpty;
            }
            else if (!weatherConditions.Any(wc=>ValueFunc(wc).HasValue))
            {
                // Readings exist but none has a value for this measurement, so the graph is
                // handled like empty input.
                IsEmpty = true;
                IsLoading = setLoadingIfEmpty;
            }
            else
            {
                IsEmpty = false;
                IsLoading = false;
                
                // The date range counts every reading, including those whose value is null.
                var maxDate = weatherConditions.Max(wc => wc.Timestamp);
                var minDate = weatherConditions.Min(wc => wc.Timestamp);
                // Max and Min over float? skip nulls, and this branch guarantees at least one
                // value, so the .Value calls below always have a value.
                var maxValue = weatherConditions.Max(wc => ValueFunc(wc));
                var minValue = weatherConditions.Min(wc => ValueFunc(wc));
                // Pads the range by 15 minutes on each side, so readings from 8:00 to 10:00 give
                // an axis from 7:45 to 10:15.
                PlotModel.Axes.Add(new DateTimeAxis
                {
                    Position = AxisPosition.Bottom,
                    Maximum = DateTimeAxis.ToDouble(maxDate.DateTime.AddMinutes(15)),
                    Minimum = DateTimeAxis.ToDouble(minDate.DateTime.AddMinutes(-15)),
                    MaximumPadding=10,
                    MinimumPadding = 10,
                    IntervalLength=45,
                    MajorGridlineThickness=1,
                    MajorGridlineStyle= LineStyle.Solid,
                    MajorGridlineColor = MajorGuideColor,
                    StringFormat= "h:mm",
                    IsPanEnabled=false,
                    IsZoomEnabled=false
                    
                });
                // Pads the range by 10 units each way, so pressures from 1008 to 1015 give an axis
                // from 998 to 1025.
                PlotModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Left,
                    Maximum= maxValue.Value + 10d,
                    Minimum=minValue.Value - 10d,
                    MaximumPadding = 10,
                    MinimumPadding = 10,
                    MajorGridlineThickness = 1,
                    MajorGridlineStyle = LineStyle.Solid,
                    MajorGridlineColor = MajorGuideColor,
                    IntervalLength = 45,
                    IsPanEnabled = false,
                    IsZoomEnabled = false
                });

                var lineSeries = new LineSeries
                {
                    MarkerType = MarkerType,
                    MarkerSize = MarkerSize,
                    MarkerStroke = Color,
                    MarkerFill = Color,
                    Color = Color,
                };
                // Points are deduplicated by timestamp and sorted by time, and null values are
                // dropped, so their neighbours are joined directly.
                lineSeries.Points.AddRange(weatherConditions.DistinctBy(wc=>wc.Timestamp).OrderBy(wc=>wc.Timestamp)
                    .Select(wc => new { Value = ValueFunc(wc), Time = wc.Timestamp.DateTime }).Where(wc=>wc.Value.HasValue)
                    .Select(wc => new DataPoint(DateTimeAxis.ToDouble(wc.Time),(double)wc.Value.Value)));
                PlotModel.Series.Add(lineSeries);

                try
                {
                    // Redraws with the new data; an ObjectDisposedException is ignored, and the
                    // model and flags set above stay.
                    PlotModel.InvalidatePlot(true);
                }
                catch (System.ObjectDisposedException)
                {
                }
            }
        }
    }
}
