/*
 * Double-width grid cell drawing a pie of trip modes. It starts loading with a titled, borderless
 * plot, and SetDataPoints replaces the series with one exploded slice for each positive share.
 */
using PelraRio.Common.ViewModels.Base.Graphs;
using PelraRio.Common.ViewModels.ListItems;
using OxyPlot;
using OxyPlot.Series;

namespace PelraRio.Common.ViewModels.Profile
{
    public class TripModePercentageGraphViewModel : BaseGraphViewModel, IMixedGridItemViewModel
    {
        public bool DoubleWide => true;

        protected override OxyColor Color => OxyColor.FromRgb(241, 183, 43);

        public TripModePercentageGraphViewModel()
        {
            IsLoading = true;
            PlotModel = new PlotModel
            {
                Title = "Trip Modes",
                TitleFontSize = 18,
                PlotAreaBorderThickness = new OxyThickness(0)
            };
        }

        public void SetDataPoints(float footPercent, float paddlePercent, float motorPercent)
        {
            IsLoading = false;
            // Inputs are fractions of 1, and the remainder becomes Unknown: foot 0.5, paddle 0.2
            // and motor 0.1 leave 0.2 unknown. If the inputs sum to 1 or more, no Unknown slice is
            // added.
            var unknownPercent = 1 - footPercent - paddlePercent - motorPercent;

            PlotModel.Series.Clear();
            var pieSeries = new PieSeries
            {
                StrokeThickness = 2,
                InsideLabelPosition = 0.8,
                AngleSpan = 360,
                StartAngle = 0
            };

            // Zero or negative shares are skipped, so no empty slices appear; with all three
            // inputs at zero, the pie is a single Unknown slice covering everything.
            if (footPercent > 0)
                pieSeries.Slices.Add(new PieSlice("Foot", footPercent) { IsExploded = true });

            if (paddlePercent > 0)
                pieSeries.Slices.Add(new PieSlice("Kayak", paddlePercent) { IsExploded = true });

            if (motorPercent > 0)
                pieSeries.Slices.Add(new PieSlice("Motor", motorPercent) { IsExploded = true });

            if (unknownPercent > 0)
                pieSeries.Slices.Add(new PieSlice("Unknown", unknownPercent) { IsExploded = true });

            PlotModel.Series.Add(pieSeries);
            PlotModel.InvalidatePlot(true);
        }
    }
}
