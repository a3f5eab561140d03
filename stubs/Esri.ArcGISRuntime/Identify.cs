// Stand-in for Esri ArcGIS Runtime (identify results, popups, time extents, exported images): the values a map view
// hands back. Plain: they hold what they are made with.
using System;
using System.Collections.Generic;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Mapping.Popups;

namespace Esri.ArcGISRuntime
{
    public class TimeExtent
    {
        public TimeExtent(DateTimeOffset startTime, DateTimeOffset endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public DateTimeOffset StartTime { get; }
        public DateTimeOffset EndTime { get; }
    }
}

namespace Esri.ArcGISRuntime.Data
{
    /// <summary>A feature or graphic: something on the map with attributes.</summary>
    public interface IGeoElement
    {
        IDictionary<string, object> Attributes { get; }
    }
}

namespace Esri.ArcGISRuntime.Mapping.Popups
{
    public class Popup
    {
        public Popup(IGeoElement geoElement) => GeoElement = geoElement;

        public IGeoElement GeoElement { get; }
    }
}

namespace Esri.ArcGISRuntime.Mapping
{
    /// <summary>What an identify on a layer found: its popups and those of its sublayers, or the error.</summary>
    public class IdentifyLayerResult
    {
        public IdentifyLayerResult(IReadOnlyList<Popup> popups, IReadOnlyList<IdentifyLayerResult> sublayerResults, Exception error)
        {
            Popups = popups;
            SublayerResults = sublayerResults;
            Error = error;
        }

        public IReadOnlyList<Popup> Popups { get; }
        public IReadOnlyList<IdentifyLayerResult> SublayerResults { get; }
        public Exception Error { get; }
    }
}

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>What an identify on a graphics overlay found.</summary>
    public class IdentifyGraphicsOverlayResult
    {
        public IdentifyGraphicsOverlayResult(IReadOnlyList<Graphic> graphics) => Graphics = graphics;

        public IReadOnlyList<Graphic> Graphics { get; }
    }

    /// <summary>An image the map exported.</summary>
    public class RuntimeImage
    {
        public RuntimeImage(byte[] data) => Data = data;

        public byte[] Data { get; }
    }
}
