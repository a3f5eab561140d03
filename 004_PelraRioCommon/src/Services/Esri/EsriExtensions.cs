/*
 * Converts the app's coordinates, rectangles and basemap choices to and from ArcGIS Runtime types.
 * Values going into ArcGIS are projected with a geographic transformation built from
 * WKID_1984_To_MSK_1942. Values coming back are projected to WGS84 with no explicit
 * transformation. Every method is a stateless extension, so the order of calls does not matter.
 */
using PelraRio.Common.Models;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Services.Mapping;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.Services.Esri
{
    public static class EsriExtensions
    {
        // ESRI JavaScript maps REST API doesn't support transformation 1984 to Bessel 1841.
        // Therefore, these high accuracy transformations are done client-side.
        private const int WKID_1984_To_MSK_1942 = 108055;

        /// <summary>
        /// Wraps longitude as X and latitude as Y in a WGS84 point and projects it with a one-step
        /// transformation built from the constant. A new transformation object is built on every
        /// call.
        /// </summary>
        public static MapPoint ToMapPoint(this MvxCoordinates coordinates)
        {
            var msk42 =  new GeographicTransformationStep(WKID_1984_To_MSK_1942);
            var transformation = new GeographicTransformation(msk42);

            return GeometryEngine.Project(new MapPoint(coordinates.Longitude, coordinates.Latitude, SpatialReferences.Wgs84), SpatialReferences.Wgs84, transformation) as MapPoint;
        }

        /// <summary>
        /// Projects the point to WGS84, then copies Y into Latitude and X into Longitude, the
        /// reverse of the X/Y order that ToMapPoint uses.
        /// </summary>
        public static MvxCoordinates ToLatLng(this MapPoint mapPoint)
        {
            var wgs84Projection = GeometryEngine.Project(mapPoint, SpatialReferences.Wgs84) as MapPoint;
            return new MvxCoordinates { Latitude = wgs84Projection.Y, Longitude = wgs84Projection.X };
        }

        /// <summary>
        /// Satellite, SatelliteWithLabels and any unlisted value all yield ArcGISImagery; only
        /// OceanWithLabels yields ArcGISOceans.
        /// </summary>
        public static global::Esri.ArcGISRuntime.Mapping.BasemapStyle ToEsriStyle(this BaseMap mapType)
        {
            switch (mapType)
            {
                case BaseMap.Satellite:
                    return global::Esri.ArcGISRuntime.Mapping.BasemapStyle.ArcGISImagery;
                case BaseMap.SatelliteWithLabels:
                    return global::Esri.ArcGISRuntime.Mapping.BasemapStyle.ArcGISImagery;
                case BaseMap.OceanWithLabels:
                    return global::Esri.ArcGISRuntime.Mapping.BasemapStyle.ArcGISOceans;
                default:
                    return global::Esri.ArcGISRuntime.Mapping.BasemapStyle.ArcGISImagery;
            }
        }

        /// <summary>
        /// Projects the minimum and maximum corners to WGS84 one at a time, using the envelope's
        /// own spatial reference as the source. A null envelope yields null instead of throwing.
        /// </summary>
        public static Rect ToRect(this Envelope envelope)
        {
            if (envelope == null) return null;

            var mercatorMin = new MapPoint(envelope.XMin, envelope.YMin, envelope.SpatialReference);
            var latLongMin = GeometryEngine.Project(mercatorMin, SpatialReferences.Wgs84) as MapPoint;

            var mercatorMax = new MapPoint(envelope.XMax, envelope.YMax, envelope.SpatialReference);
            var latLongMax = GeometryEngine.Project(mercatorMax, SpatialReferences.Wgs84) as MapPoint;

            return new Rect(latLongMin.Y, latLongMax.Y, latLongMin.X, latLongMax.X);
        }

        /// <summary>
        /// The inverse of ToRect: the south-west and north-east corners become WGS84 points, which
        /// are projected with the same transformation as ToMapPoint and then span the returned
        /// envelope.
        /// </summary>
        public static Envelope ToEnvelope(this Rect rect)
        {
            if (rect == null) return null;

            var latLongMin = new MapPoint(rect.WestLong, rect.SouthLat, SpatialReferences.Wgs84);
            var latLongMax = new MapPoint(rect.EastLong, rect.NorthLat, SpatialReferences.Wgs84);

            var msk42 = new GeographicTransformationStep(WKID_1984_To_MSK_1942);
            var transformation = new GeographicTransformation(msk42);

            var mercatorMin = GeometryEngine.Project(latLongMin, SpatialReferences.Wgs84, transformation) as MapPoint;
            var mercatorMax = GeometryEngine.Project(latLongMax, SpatialReferences.Wgs84, transformation) as MapPoint;

            return new Envelope(mercatorMin, mercatorMax);
        }
    }
}
