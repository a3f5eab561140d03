// Stand-in for Google Play services maps (Android.Gms.Maps): the map, its UI settings, camera updates, the map view
// and its options. Plain: no map is drawn; the map keeps its markers, type, camera and settings as the code sets them, and
// a camera update moves its camera at once.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Gms.Maps
{
    public sealed class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNone = 0;
        public const int MapTypeNormal = 1;
        public const int MapTypeSatellite = 2;
        public const int MapTypeTerrain = 3;
        public const int MapTypeHybrid = 4;

        private readonly List<Marker> _markers = new List<Marker>();

        public int MapType { get; set; } = MapTypeNormal;

        public UiSettings UiSettings { get; } = new UiSettings();

        public IReadOnlyList<Marker> Markers => _markers.AsReadOnly();

        public CameraPosition CameraPosition { get; private set; }

        internal GoogleMap(CameraPosition camera) => CameraPosition = camera;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            _markers.Add(marker);
            return marker;
        }

        internal void RemoveMarker(Marker marker) => _markers.Remove(marker);

        private readonly List<Polyline> _polylines = new List<Polyline>();

        public IReadOnlyList<Polyline> Polylines => _polylines.AsReadOnly();

        public Polyline AddPolyline(PolylineOptions options)
        {
            var polyline = new Polyline(this, options);
            _polylines.Add(polyline);
            return polyline;
        }

        internal void RemovePolyline(Polyline polyline) => _polylines.Remove(polyline);

        public IOnMarkerClickListener OnMarkerClickListener { get; private set; }

        public IOnMapLongClickListener OnMapLongClickListener { get; private set; }

        public IOnCameraMoveListener OnCameraMoveListener { get; private set; }

        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) => OnMarkerClickListener = listener;

        public void SetOnMapLongClickListener(IOnMapLongClickListener listener) => OnMapLongClickListener = listener;

        public void SetOnCameraMoveListener(IOnCameraMoveListener listener) => OnCameraMoveListener = listener;

        /// <summary>Nothing draws the map, so the camera is where the update takes it at once: it tells the move and the animation's end.</summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback)
        {
            CameraPosition = update.Apply(CameraPosition);
            OnCameraMoveListener?.OnCameraMove();
            callback?.OnFinish();
        }

        /// <summary>Nothing draws the map, so there is no snapshot and the callback is not called.</summary>
        public void Snapshot(ISnapshotReadyCallback callback)
        {
        }

        public interface IOnMarkerClickListener : IJavaObject
        {
            bool OnMarkerClick(Marker marker);
        }

        public interface IOnMapLongClickListener : IJavaObject
        {
            void OnMapLongClick(LatLng point);
        }

        public interface IOnCameraMoveListener : IJavaObject
        {
            void OnCameraMove();
        }

        public interface ICancelableCallback : IJavaObject
        {
            void OnCancel();

            void OnFinish();
        }

        public interface ISnapshotReadyCallback : IJavaObject
        {
            void OnSnapshotReady(Android.Graphics.Bitmap snapshot);
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool CompassEnabled { get; set; } = true;

        public bool IndoorLevelPickerEnabled { get; set; } = true;

        public bool MyLocationButtonEnabled { get; set; } = true;

        public bool RotateGesturesEnabled { get; set; } = true;

        public bool ScrollGesturesEnabled { get; set; } = true;

        public bool TiltGesturesEnabled { get; set; } = true;

        public bool ZoomGesturesEnabled { get; set; } = true;

        public void SetAllGesturesEnabled(bool enabled)
        {
            RotateGesturesEnabled = ScrollGesturesEnabled = TiltGesturesEnabled = ZoomGesturesEnabled = enabled;
        }
    }

    /// <summary>A camera move: the camera position it makes of the current one.</summary>
    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) => Apply = apply;

        internal Func<CameraPosition, CameraPosition> Apply { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(_ => cameraPosition);

        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing));

        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));

        /// <summary>As a map fits bounds: centred on them, north up, at the greatest zoom (at most 21) at which they fit in the size less
        /// the padding (the world is 256 dp wide at zoom 0, in Mercator).</summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding) => new CameraUpdate(_ =>
        {
            double Y(double latitude) => Math.Log(Math.Tan(Math.PI / 4 + latitude * Math.PI / 360));
            var world = 256 * Android.App.Application.Context.Resources.DisplayMetrics.Density;
            var zoom = Math.Min(Math.Log((width - 2 * padding) / world * 360 / (bounds.Northeast.Longitude - bounds.Southwest.Longitude), 2),
                                Math.Log((height - 2 * padding) / world * 2 * Math.PI / (Y(bounds.Northeast.Latitude) - Y(bounds.Southwest.Latitude)), 2));
            var center = new LatLng((bounds.Southwest.Latitude + bounds.Northeast.Latitude) / 2, (bounds.Southwest.Longitude + bounds.Northeast.Longitude) / 2);
            return new CameraPosition(center, (float)Math.Min(zoom, 21), 0, 0);
        });

        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate(c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing));
    }

    public static class MapsInitializer
    {
        public static void Initialize(Context context)
        {
        }
    }

    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class GoogleMapOptions : Java.Lang.Object
    {
        public CameraPosition Camera { get; private set; }

        public GoogleMapOptions InvokeCamera(CameraPosition camera)
        {
            Camera = camera;
            return this;
        }

        public bool CompassEnabled { get; private set; } = true;

        public GoogleMapOptions InvokeCompassEnabled(bool enabled)
        {
            CompassEnabled = enabled;
            return this;
        }
    }

    /// <summary>The view that shows a map: it hands the caller its map (a plain one: nothing is drawn) as soon as asked.</summary>
    public class MapView : FrameLayout
    {
        public MapView(Context context)
            : base(context)
        {
        }

        public MapView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public MapView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        public MapView(Context context, GoogleMapOptions options)
            : base(context)
        {
            _options = options;
        }

        private readonly GoogleMapOptions _options;

        protected MapView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The map this view shows (its camera where the options put it), once asked for.</summary>
        public GoogleMap Map { get; private set; }

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            callback.OnMapReady(Map ?? (Map = new GoogleMap(_options?.Camera)));
        }

        public void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        public void OnStart()
        {
        }

        public void OnResume()
        {
        }

        public void OnStop()
        {
        }

        public void OnPause()
        {
        }

        public void OnDestroy()
        {
        }

        public void OnLowMemory()
        {
        }
    }
}
