using System.Collections.Generic;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace LorveNex.Droid.Mapping.GMaps
{
    /// <summary>
    /// The trip's track as one line. Like UserLocationMarker it keeps its points with no map
    /// attached, and draws them once a map is set; assigning Path redraws the line.
    /// </summary>
    public class TripPath
    {
        private Polyline _polyline;

        private GoogleMap _map;

        public GoogleMap Map
        {
            get => _map;
            set
            {
                _map = value;
                Draw();
            }
        }

        private List<LatLng> _path = new List<LatLng>();

        public List<LatLng> Path
        {
            get => _path;
            set
            {
                _path = value ?? new List<LatLng>();
                Draw();
            }
        }

        private void Draw()
        {
            _polyline?.Remove();
            _polyline = null;

            if (_map == null || _path.Count == 0)
                return;

            var options = new PolylineOptions();
            foreach (var point in _path)
                options.Add(point);
            _polyline = _map.AddPolyline(options);
        }
    }
}
