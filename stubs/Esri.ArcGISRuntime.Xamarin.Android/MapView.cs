// Stand-in for Esri ArcGIS Runtime's Android map view (Esri.ArcGISRuntime.UI.Controls.MapView): the view that shows a
// map with graphics overlays and takes taps. Plain: nothing is drawn or measured, so no tap or viewpoint change is
// raised by itself; the view keeps its map, overlays, time extent, options and viewpoint as set. A tap comes from the
// host (Tap). Identifying finds nothing (no feature is drawn under any screen point), except the feature the host's
// tap fell on, on its layer while that layer is shown (the layer's server is outside); exporting an image fails.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Mapping.Popups;

namespace Esri.ArcGISRuntime.UI
{
    public class MapViewInteractionOptions
    {
        public bool IsEnabled { get; set; } = true;
        public bool IsMagnifierEnabled { get; set; } = true;
        public bool IsPanEnabled { get; set; } = true;
        public bool IsRotateEnabled { get; set; } = true;
    }

    public static class RuntimeImageExtensions
    {
        public static Task<Bitmap> ToImageSourceAsync(this RuntimeImage image)
            => Task.FromResult(BitmapFactory.DecodeByteArray(image.Data, 0, image.Data.Length));
    }
}

namespace Esri.ArcGISRuntime.UI.Controls
{
    public class GeoViewInputEventArgs : EventArgs
    {
        public GeoViewInputEventArgs(PointF position, MapPoint location)
        {
            Position = position;
            Location = location;
        }

        public PointF Position { get; }

        public MapPoint Location { get; }
    }

    public class MapView : global::Android.Views.ViewGroup
    {
        public MapView(Context context)
            : base(context)
        {
        }

        public MapView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected MapView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Map Map { get; set; }

        public GraphicsOverlayCollection GraphicsOverlays { get; set; } = new GraphicsOverlayCollection();

        public MapViewInteractionOptions InteractionOptions { get; set; } = new MapViewInteractionOptions();

        public bool IsAttributionTextVisible { get; set; } = true;

        public TimeExtent TimeExtent { get; set; }

        public Viewpoint Viewpoint { get; private set; }

        /// <summary>The scale of the current viewpoint (NaN until one with a scale is set).</summary>
        public double MapScale => Viewpoint?.TargetScale ?? double.NaN;

        public double MapRotation { get; private set; }

        public event EventHandler<GeoViewInputEventArgs> GeoViewTapped;

        public event EventHandler<GeoViewInputEventArgs> GeoViewHolding;

        public event EventHandler ViewpointChanged;

        public Task<bool> SetViewpointAsync(Viewpoint viewpoint, TimeSpan duration) => SetViewpoint(viewpoint);

        public Task<bool> SetViewpointScaleAsync(double scale)
            => SetViewpoint(Viewpoint?.TargetGeometry is MapPoint center ? new Viewpoint(center.Y, center.X, scale) : Viewpoint);

        public Task<bool> SetViewpointCenterAsync(double latitude, double longitude)
            => SetViewpoint(new Viewpoint(latitude, longitude, MapScale));

        public Task<bool> SetViewpointCenterAsync(double latitude, double longitude, double scale)
            => SetViewpoint(new Viewpoint(latitude, longitude, scale));

        public Task<bool> SetViewpointRotationAsync(double angleDegrees)
        {
            MapRotation = angleDegrees;
            return Task.FromResult(true);
        }

        /// <summary>The renderer's input, played by the host: a finger taps the map at the location, on a feature of the
        /// layer with the attributes when a layer is given.</summary>
        public void Tap(MapPoint location, Layer layer, IDictionary<string, object> attributes)
        {
            _tapped = (new PointF(0, 0), layer, new Graphic(location, attributes, null));
            GeoViewTapped?.Invoke(this, new GeoViewInputEventArgs(_tapped.Position, location));
        }

        private (PointF Position, Layer Layer, Graphic Feature) _tapped;

        public Task<IdentifyLayerResult> IdentifyLayerAsync(Layer layer, PointF screenPoint, double tolerance, bool popupsOnly, long maximumResults)
            => Task.FromResult(new IdentifyLayerResult(layer != null && layer == _tapped.Layer && layer.IsVisible && screenPoint == _tapped.Position
                ? new List<Popup> { new Popup(_tapped.Feature) } : new List<Popup>(), new List<IdentifyLayerResult>(), null));

        public Task<IdentifyGraphicsOverlayResult> IdentifyGraphicsOverlayAsync(GraphicsOverlay graphicsOverlay, PointF screenPoint, double tolerance, bool popupsOnly, long maximumResults)
            => Task.FromResult(new IdentifyGraphicsOverlayResult(new List<Graphic>()));

        public Task<RuntimeImage> ExportImageAsync()
            => Task.FromException<RuntimeImage>(new InvalidOperationException("Nothing is drawn on this machine: the map view has no image."));

        private Task<bool> SetViewpoint(Viewpoint viewpoint)
        {
            Viewpoint = viewpoint;
            ViewpointChanged?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }
    }
}
