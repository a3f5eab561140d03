// Stand-in for Esri ArcGIS Runtime (maps and layers): a map keeps what it is given. A web map cannot be
// fetched here: a map loaded from a URI holds the web map's operational layers by the names the app turns
// them on by, each hidden until shown; their services are outside, so a layer draws no features.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.Mapping
{
    public enum BasemapStyle
    {
        ArcGISImagery,
        ArcGISOceans
    }

    public class Basemap
    {
        public Basemap(BasemapStyle style) => Style = style;

        public BasemapStyle Style { get; }
    }

    public class Viewpoint
    {
        public Viewpoint(double latitude, double longitude, double scale)
        {
            TargetGeometry = new MapPoint(longitude, latitude, SpatialReferences.Wgs84);
            TargetScale = scale;
        }

        /// <summary>A viewpoint showing the geometry (the scale follows from the view it is shown in).</summary>
        public Viewpoint(Geometry.Geometry targetExtent)
        {
            TargetGeometry = targetExtent;
            TargetScale = double.NaN;
        }

        public Geometry.Geometry TargetGeometry { get; }
        public double TargetScale { get; }
    }

    public class Layer
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsVisible { get; set; } = true;
        public LoadStatus LoadStatus { get; protected set; } = LoadStatus.NotLoaded;

        public virtual Task LoadAsync()
        {
            LoadStatus = LoadStatus.Loaded;
            return Task.CompletedTask;
        }
    }

    public class ArcGISSublayer
    {
        public string Name { get; set; }
        public Renderer Renderer { get; set; }
        public LoadStatus LoadStatus { get; private set; } = LoadStatus.NotLoaded;

        public Task LoadAsync()
        {
            LoadStatus = LoadStatus.Loaded;
            return Task.CompletedTask;
        }
    }

    public class ArcGISMapImageLayer : Layer
    {
        public IList<ArcGISSublayer> Sublayers { get; } = new List<ArcGISSublayer>();
    }

    public class Map
    {
        private Map(Uri uri) => Uri = uri;

        public Uri Uri { get; }
        public LoadStatus LoadStatus { get; } = LoadStatus.Loaded;
        public Viewpoint InitialViewpoint { get; set; }
        public Basemap Basemap { get; set; }
        public IList<Layer> AllLayers { get; } = new List<Layer>();

        public event EventHandler<LoadStatusEventArgs> LoadStatusChanged;

        static readonly string[] WebMapLayers =
        {
            "Precipitation Radar", "National Weather Service Wind Forecast", "Great Lakes Bathymetry", "USA Bathymetric Contours",
            "World Ocean Base", "National Water Model Maximum Flow (10 Day Forecast)", "Eastern NOAA Stations",
            "USGS Topo Maps (Map Service)", "NOAA Chart Display Map Service", "USGS Historical Topographic Maps",
        };

        public static Task<Map> LoadFromUriAsync(Uri uri)
        {
            var map = new Map(uri);
            foreach (var name in WebMapLayers)
                map.AllLayers.Add(new Layer { Name = name, IsVisible = false });
            return Task.FromResult(map);
        }

        public Task RetryLoadAsync() => Task.CompletedTask;
    }
}
