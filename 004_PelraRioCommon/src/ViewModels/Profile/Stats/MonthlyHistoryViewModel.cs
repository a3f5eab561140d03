/*
 * Draws a monthly column chart with OxyPlot from an array of per-month counts. The last element is
 * labelled as the current month and earlier ones as preceding months. The constructor keeps the
 * full array and builds the plot. FilterCommand raises an action sheet whose items call
 * FilterDataPoints. That method takes the trailing 3, 6 or 12 entries and rebuilds the axes and
 * series through SetDataPoints. Palette changes re-raise PlotModel so views redraw with the new
 * colors.
 */
using PelraRio.Common.Models.Interaction;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

namespace PelraRio.Common.ViewModels.Profile.Stats
{
    public class MonthlyHistoryViewModel : ViewModelBase
    {
        /// <summary>
        /// Each value equals its month count, so casting a filter gives the number of entries to
        /// keep.
        /// </summary>
        public enum MonthFilter { THREE_MONTHS = 3, SIX_MONTHS = 6, TWELVE_MONTHS = 12 };

        /// <summary>
        /// The full array is kept so every filter slices from the complete history, not from the
        /// result of an earlier filter.
        /// </summary>
        private int[] _tripsByMonth;
        public string Title { get; }
        public string CurrentDateFilter { get; set; }
        public PlotModel PlotModel { get; private set; }

        public IMvxCommand FilterCommand
        {
            // A new command is built on each read. Each of its three items captures its filter
            // value in a closure run when the item is chosen.
            get => new MvxCommand(() => 
            {
                var actionItems = new List<ActionSheetItem>();

                actionItems.Add(new ActionSheetItem("3 Months",
                        false,
                        () => FilterDataPoints(MonthFilter.THREE_MONTHS)));

                actionItems.Add(new ActionSheetItem("6 Months",
                        false,
                        () => FilterDataPoints(MonthFilter.SIX_MONTHS)));

                actionItems.Add(new ActionSheetItem("12 Months",
                        false,
                        () => FilterDataPoints(MonthFilter.TWELVE_MONTHS)));

                var actionSheet = new ActionSheetAction("Filter by Date",
                                           string.Empty,
                                           null,
                                           actionItems.ToArray());
                _actionSheetInteraction.Raise(actionSheet);
            });
        }

        protected override void AppPaletteChanged(object sender, Type type)
        {
            base.AppPaletteChanged(sender, type);
            this.RaisePropertyChanged(nameof(PlotModel));
        }

        public MonthlyHistoryViewModel(string title,
                                       int[] eventsByMonth,
                                       MvxInteraction<ActionSheetAction> actionSheetInteraction)
        {
            PlotModel = new PlotModel();
            Title = title;
            _tripsByMonth = eventsByMonth;
            SetDataPoints(eventsByMonth);
            _actionSheetInteraction = actionSheetInteraction;
            // Starts at "12 Months▾" whatever the length of the array passed in.
            CurrentDateFilter = "12 Months▾";
        }

        private void FilterDataPoints(MonthFilter filter)
        {
            // For example, SIX_MONTHS gives 6, the label "6 Months▾", and TakeLast(6) on a
            // 12-entry array keeps the last six. An array shorter than the count is kept whole.
            int monthNumber = (int)filter;
            CurrentDateFilter = monthNumber + " Months▾";
            var filteredTrips = _tripsByMonth.TakeLast(monthNumber).ToArray();
            SetDataPoints(filteredTrips);
            try
            {
                // InvalidatePlot(true) tells OxyPlot its data changed. CurrentDateFilter is a
                // plain auto-property, so its change is raised here by hand.
                PlotModel.InvalidatePlot(true);
                this.RaisePropertyChanged(nameof(PlotModel));
                this.RaisePropertyChanged(nameof(CurrentDateFilter));
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "MonthlyHistoryViewModel.FilterDataPoint exception updating its Plot");
            }
        }

        /// <summary>
        /// Clears and rebuilds every axis and series from the given array. Any exception is logged
        /// and leaves the plot partly built or empty. An empty array makes Max throw, so nothing is
        /// drawn.
        /// </summary>
        public void SetDataPoints(int[] tripsByMonth)
        {
            try
            {
                PlotModel.Series.Clear();
                PlotModel.Axes.Clear();
                // One less than the entry count, so the label loop below produces exactly one
                // label per entry. For example, 12 entries run i from -11 to 0, from eleven months
                // ago through this month.
                var numOfMonthsToDisplay = tripsByMonth.Count() - 1;
                double min = 0;
                var max = tripsByMonth.Max();
                var axesLabelColor = OxyColor.FromRgb(ColorPalette.PrimaryTextPalette.Color.R, ColorPalette.PrimaryTextPalette.Color.G, ColorPalette.PrimaryTextPalette.Color.B);
                var categoryAxis = new CategoryAxis
                {
                    Position = AxisPosition.Bottom,
                    IsPanEnabled = false,
                    IsZoomEnabled = false,
                    AxislineColor = axesLabelColor,
                    MinorGridlineColor = axesLabelColor,
                    TicklineColor = axesLabelColor,
                    MajorGridlineColor = axesLabelColor,
                    MinorTicklineColor = axesLabelColor,
                };

                //Create Month Labels - to start being the number of months to display to (-numOfMonthsToDisplay) aka, so always have 12/6/3 months on x axis
                for (int i = -numOfMonthsToDisplay; i <= 0; i++)
                {
                    // "MMM" gives the abbreviated month name in the current culture.
                    var monthName = DateTimeOffset.Now.AddMonths(i).ToString("MMM");
                    categoryAxis.Labels.Add(monthName);
                }

                PlotModel.Axes.Add(categoryAxis);
                // About three gridline steps up to the maximum. For example, max 10 gives 10 / 3 =
                // 3.33, rounded up to 4. When max is 0, the step is 0, so numOfMonthsToDisplay is
                // used as the step and the axis tops out at 5.
                var step = Math.Ceiling((max / 3f));
                PlotModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Left,
                    Maximum = max == 0 ? 5 : max,
                    Minimum = min,
                    MaximumPadding = 10,
                    MinimumPadding = 10,
                    MajorGridlineThickness = 1,
                    MajorGridlineStyle = LineStyle.Solid,
                    MajorGridlineColor = OxyColors.LightGray,
                    MajorStep = step == 0 ? numOfMonthsToDisplay : step,
                    IsPanEnabled = false,
                    IsZoomEnabled = false,
                    ExtraGridlineColor = axesLabelColor,
                    MinorGridlineColor = axesLabelColor,
                    AxislineColor = axesLabelColor,
                    TicklineColor = axesLabelColor,
                });

                var dataSeries = new ColumnSeries
                {
                    FillColor = OxyColor.FromRgb(ColorPalette.PrimaryColor.R, ColorPalette.PrimaryColor.G, ColorPalette.PrimaryColor.B),
                    StrokeColor = OxyColor.FromRgb(ColorPalette.PrimaryColor.R, ColorPalette.PrimaryColor.G, ColorPalette.PrimaryColor.B)
                };

                // Each count becomes one column with category index -1, so it is placed by its
                // position in the list and lines up with the month labels in the same order.
                dataSeries.Items.AddRange(tripsByMonth.Select(i => new ColumnItem(i, -1)));
                PlotModel.TextColor = OxyColor.FromRgb(ColorPalette.PrimaryTextPalette.Color.R, ColorPalette.PrimaryTextPalette.Color.G, ColorPalette.PrimaryTextPalette.Color.B);
                PlotModel.TitleColor = OxyColor.FromRgb(ColorPalette.PrimaryTextPalette.Color.R, ColorPalette.PrimaryTextPalette.Color.G, ColorPalette.PrimaryTextPalette.Color.B);
                PlotModel.PlotAreaBorderColor = OxyColors.Transparent;
                PlotModel.PlotAreaBorderThickness = new OxyThickness(0);
                PlotModel.Series.Add(dataSeries);
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "MonthlyHistoryViewModel.SetDataPoints exception building its Plot");
            }
        }
    }
}
