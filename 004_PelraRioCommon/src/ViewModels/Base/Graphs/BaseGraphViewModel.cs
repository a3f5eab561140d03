/*
 * Base for OxyPlot graph view models. It holds the bindable plot model together with the loading
 * and empty flags a view shows, plus shared padding and guide-line colour constants. Each subclass
 * supplies its own series colour.
 */
using MvvmCross.ViewModels;
using OxyPlot;
using OxyPlot.Axes;

namespace PelraRio.Common.ViewModels.Base.Graphs
{
    public abstract class BaseGraphViewModel : MvxViewModel
    {
        protected const int GraphPadding = 10;
        protected readonly OxyColor MajorGuideColor = OxyColors.LightGray;
        
        public string EmptyStateText => "Data Unavailable";
        private PlotModel _plotModel;

        public PlotModel PlotModel
        {
            get
            {
                return _plotModel;
            }
            set
            {
                SetProperty(ref _plotModel, value);
            }
        }

        bool _isEmpty = false;
        /// <summary>
        /// Setting this always clears IsLoading first, whatever value is assigned, so reporting the
        /// empty state also ends the loading state.
        /// </summary>
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set
            {
                IsLoading = false;
                SetProperty(ref _isEmpty, value);
            }
        }

        bool _isLoading = false;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        /// <summary>
        /// Each subclass must supply the colour its plotted series use.
        /// </summary>
        protected abstract OxyColor Color { get; }
    }
}
