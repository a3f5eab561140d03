/*
 * Keeps one user-location marker in step with a map that may be attached, swapped or detached at
 * any time. The MarkerOptions object holds the current position, visibility and icon, so when a
 * map arrives or the first position is set, the marker is recreated with the latest state; setting
 * a null position or a null map removes it.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace LorveNex.Droid.Mapping.GMaps
{
    public class UserLocationMarker
    {
        private MarkerOptions _markerOptions;

        private Marker _marker;

        private GoogleMap _map;

        public GoogleMap Map
        {
            get => _map;
            set
            {
                _map = value;
                // A marker is created only once a position is known; otherwise any existing marker
                // is dropped.
                if (value != null && Position != null)
                {
                    _marker?.Remove();
                    _marker = value.AddMarker(_markerOptions);
                }
                else
                {
                    _marker?.Remove();
                    _marker = null;
                }
            }
        }

        private LatLng _position;

        public LatLng Position
        {
            get => _position;
            set
            {
                _position = value;
                _markerOptions.SetPosition(value);
                
                if (_position != null)
                {
                    if (_marker != null)
                        _marker.Position = value;
                    else if (_map != null)
                        _marker = _map.AddMarker(_markerOptions);
                }
                else if (_marker != null)
                {
                    _marker.Remove();
                    _marker = null;
                }
            }
        }

        private bool _visible;

        public bool Visible
        {
            get => _visible;
            set
            {
                // Also stored in the options so that a marker created later starts with this
                // visibility; it starts hidden until it is set to true.
                _visible = value;

                _markerOptions.Visible(value);
                if (_marker != null)
                    _marker.Visible = value;
            }
        }

        private static BitmapDescriptor _markerIcon = BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_user_location_light);

        public UserLocationMarker()
        {
            _markerOptions = new MarkerOptions();
            _markerOptions.SetIcon(_markerIcon);

            // Centres the icon on the location.
            _markerOptions.Anchor(0.5f,0.5f);
        }
    }


}
