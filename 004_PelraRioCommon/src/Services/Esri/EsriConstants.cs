/*
 * String constants for Esri maps: a web map viewer URL template, the ArcGIS world geocoding
 * endpoint, and waypoint attribute keys.
 */
namespace PelraRio.Common.Services.Esri
{
    public static class EsriConstants
    {
        /// <summary>
        /// The {0} placeholder is meant to be filled with string.Format.
        /// </summary>
        public const string BaseMapWebUrl = "https://gisportal.example/home/webmap/viewer.html?webmap={0}";
        public const string GeocodeUrl = "https://geocode.arcgis.com/arcgis/rest/services/World/GeocodeServer";

        public static class AttrKeys
        {
            public const string Id = "WaypointId";
            public const string PhotoName = "WaypointPhotoName";
            public const string Type = "WaypointType";
        }
    }
}
