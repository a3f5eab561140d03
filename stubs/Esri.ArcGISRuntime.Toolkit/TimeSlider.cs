// Stand-in for the Esri ArcGIS Runtime Toolkit (TimeSlider): a slider over a time extent that plays it back. Plain:
// nothing plays it back here, so its current extent changes only when set.
using System;
using Android.Content;

namespace Esri.ArcGISRuntime.Toolkit.UI
{
    public enum LoopMode
    {
        None,
        Repeat,
    }

    public class TimeExtentChangedEventArgs : EventArgs
    {
        public TimeExtentChangedEventArgs(TimeExtent newExtent, TimeExtent oldExtent)
        {
            NewExtent = newExtent;
            OldExtent = oldExtent;
        }

        public TimeExtent NewExtent { get; }

        public TimeExtent OldExtent { get; }
    }
}

namespace Esri.ArcGISRuntime.Toolkit.UI.Controls
{
    public class TimeSlider : global::Android.Widget.LinearLayout
    {
        private TimeExtent _currentExtent;

        public TimeSlider(Context context)
            : base(context)
        {
        }

        public Esri.ArcGISRuntime.Toolkit.UI.LoopMode PlaybackLoopMode { get; set; }

        /// <summary>Nothing plays back here; the flag is kept.</summary>
        public bool IsPlaying { get; set; }

        public ITimeAware TimeAwareSource { get; private set; }

        /// <summary>Takes the layer whose time to play; its time extent is not known here, so the current extent stays.</summary>
        public System.Threading.Tasks.Task InitializeTimePropertiesAsync(ITimeAware timeAwareLayer)
        {
            TimeAwareSource = timeAwareLayer;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public TimeExtent CurrentExtent
        {
            get => _currentExtent;
            set
            {
                var old = _currentExtent;
                _currentExtent = value;
                CurrentExtentChanged?.Invoke(this, new Esri.ArcGISRuntime.Toolkit.UI.TimeExtentChangedEventArgs(value, old));
            }
        }

        public event EventHandler<Esri.ArcGISRuntime.Toolkit.UI.TimeExtentChangedEventArgs> CurrentExtentChanged;
    }
}
