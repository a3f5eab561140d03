/*
 * Double-width grid cell plotting trip counts per month as yellow columns over a month category
 * axis. It starts loading, with a titled, borderless PlotModel. SetDataPoints clears and rebuilds
 * the axes and series, ends the loading state, and flags an empty array. Whether the See All
 * button is enabled comes from the supplied command's CanExecute.
 */
using System.Linq;
using System.Windows.Input;
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Common.ViewModels.ListItems;
using MoreLinq;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using Math = System.Math;

namespace PelraRio.Common.ViewModels.Profile
{
    public class TripHistoryGraphViewModel : BaseGraphViewModel, IMixedGridItemViewModel
    {
        public bool DoubleWide => true;

        /// <summary>
        /// Evaluated on each read; a null command gives false.
        /// </summary>
        public bool EnableSeeAllButton => SeeAllCommand?.CanExecute(null) ?? false;
        public ICommand SeeAllCommand { get; private set; }

        public int TotalTrips { get; set; }
        public int TotalCatches { get; set; }

        protected override OxyColor Color => OxyColor.FromRgb(241, 183, 43);

        public TripHistoryGraphViewModel(ICommand seeAllCommand)
        {
            SeeAllCommand = seeAllCommand;
            IsLoading = true;
            PlotModel = new PlotModel
            {
                Title = "Trip History",
                TitleFontSize = 14,
                PlotAreaBorderThickness = new OxyThickness(0)
            };
        }

        public void SetDataPoints(int[] tripsByMonth)
        {
            PlotModel.Series.Clear();
            PlotModel.Axes.Clear();
            IsLoading = false;

            // An empty array marks the graph empty and leaves it with no axes or series.
            if (tripsByMonth?.Length == 0)
            {
                IsEmpty = true;
                return;
            }

            var min = 0;
            var max = tripsByMonth.Max();

            // X-axis
            var categoryAxis = new CategoryAxis();
            {
                categoryAxis.Position = AxisPosition.Bottom;
                categoryAxis.IsPanEnabled = false;
                categoryAxis.IsZoomEnabled = false;
            }
            // Six labels run from five months ago through the current month, formatted as a month
            // abbreviation and a two-digit year. Columns line up with labels by position, so the
            // first array value sits under the oldest month.
            for (var i = -5; i <= 0; i++)
            {
                categoryAxis.Labels.Add(DateTimeOffset.Now.AddMonths(i).ToString("MMM yy"));
            }
            PlotModel.Axes.Add(categoryAxis);

            // Y-axis
            // ReSharper disable once PossibleLossOfFraction
            var majorStep = Math.Ceiling(max / 3f);
            PlotModel.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Left,
                Maximum = max == 0 ? 5 : max,
                Minimum = min,
                MaximumPadding = 10,
                MinimumPadding = 10,
                MajorGridlineThickness = 1,
                MajorGridlineStyle = LineStyle.Solid,
                MajorGridlineColor = MajorGuideColor,
                MajorStep = majorStep == 0 ? 5 : majorStep,
                IsPanEnabled = false,
                IsZoomEnabled = false
            });

            // Series
            var columnSeries = new ColumnSeries
            {
                FillColor = Color,
                StrokeColor = Color
            };
            // A category index of -1 places each column by its position in the series.
            columnSeries.Items.AddRange(tripsByMonth.Select(i => new ColumnItem(i, -1)));

            PlotModel.Series.Add(columnSeries);
            PlotModel.InvalidatePlot(true);
        }
    }
}
