// Stand-in for Google Play services maps (Android.Gms.Maps.Model): coordinates, bounds, camera position, marker icons,
// markers and marker options. Values keep what they are built from; a bounds builder takes the corners of what it
// includes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Values are kept as given, where Android clamps latitude to -90..90 and wraps longitude
        /// into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        /// <summary>
        /// No check is made here, where Android throws when the southwest latitude is above the
        /// northeast one.
        /// </summary>
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; }

        public LatLng Northeast { get; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly List<LatLng> _points = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                _points.Add(point);
                return this;
            }

            /// <summary>The smallest bounds holding every included point; as on Android, none included is an error.</summary>
            public LatLngBounds Build()
            {
                if (_points.Count == 0)
                    throw new Java.Lang.IllegalStateException("no included points");
                // This takes a plain minimum and maximum, so points on both sides of the 180th
                // meridian give bounds that span the long way round; Android's builder picks the
                // narrower span across it.
                return new LatLngBounds(new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)),
                                        new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
            }
        }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = bearing;
        }

        public LatLng Target { get; set; }

        public float Zoom { get; set; }

        public float Tilt { get; set; }

        public float Bearing { get; set; }
    }

    /// <summary>An icon made from a drawable resource.</summary>
    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId) => ResourceId = resourceId;

        public int ResourceId { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(resourceId);
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public BitmapDescriptor Icon { get; private set; }

        public float AnchorU { get; private set; } = 0.5f;

        public float AnchorV { get; private set; } = 1f;

        public bool IsVisible { get; private set; } = true;

        public MarkerOptions SetPosition(LatLng latlng)
        {
            Position = latlng;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor)
        {
            Icon = iconDescriptor;
            return this;
        }

        public MarkerOptions Anchor(float u, float v)
        {
            AnchorU = u;
            AnchorV = v;
            return this;
        }

        public MarkerOptions Visible(bool visible)
        {
            IsVisible = visible;
            return this;
        }
    }

    /// <summary>A marker on a map, made from its options; removing it takes it off its map.</summary>
    public sealed class Marker : Java.Lang.Object
    {
        private readonly GoogleMap _map;

        internal Marker(GoogleMap map, MarkerOptions options)
        {
            _map = map;
            Position = options.Position;
            Icon = options.Icon;
            AnchorU = options.AnchorU;
            AnchorV = options.AnchorV;
            Visible = options.IsVisible;
        }

        public LatLng Position { get; set; }

        public bool Visible { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public BitmapDescriptor Icon { get; private set; }

        public float AnchorU { get; private set; }

        public float AnchorV { get; private set; }

        public void SetIcon(BitmapDescriptor iconDescriptor) => Icon = iconDescriptor;

        public void SetAnchor(float anchorU, float anchorV)
        {
            AnchorU = anchorU;
            AnchorV = anchorV;
        }

        public void Remove() => _map.RemoveMarker(this);
    }

    public sealed class PolylineOptions : Java.Lang.Object
    {
        public List<LatLng> Points { get; } = new List<LatLng>();

        public PolylineOptions Add(LatLng point)
        {
            Points.Add(point);
            return this;
        }
    }

    /// <summary>A line on a map, made from its options; removing it takes it off its map.</summary>
    public sealed class Polyline : Java.Lang.Object
    {
        private readonly GoogleMap _map;

        internal Polyline(GoogleMap map, PolylineOptions options)
        {
            _map = map;
            Points = options.Points.ToList();
        }

        public IList<LatLng> Points { get; }

        public void Remove() => _map.RemovePolyline(this);
    }
}
