// Stand-in for Esri ArcGIS Runtime (loading and time): the map renderer's shared types. Nothing is fetched
// from a portal; loadable objects load as they are.
using System;

namespace Esri.ArcGISRuntime
{
    public enum LoadStatus
    {
        NotLoaded,
        Loaded,
        FailedToLoad
    }

    public class LoadStatusEventArgs : EventArgs
    {
        public LoadStatusEventArgs(LoadStatus status) => Status = status;

        public LoadStatus Status { get; }
    }

    /// <summary>A layer whose content changes over time.</summary>
    public interface ITimeAware
    {
    }
}
