/*
 * Turns a coordinate into a place label by reverse geocoding it against the ArcGIS world geocoding
 * service.
 */
using PelraRio.Common.Models;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.Geocoding;
using MvvmCross.Plugin.Location;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Esri
{
    public class EsriGeocoder
    {
        /// <summary>
        /// Builds a new locator on every call and passes the coordinate through ToMapPoint before
        /// reverse geocoding. It returns the first result's label. An empty result and a logged
        /// exception both return an empty string.
        /// </summary>
        public async Task<string> GetRegion(MvxCoordinates coordinates)
        {
            try
            {
                var geocodeTask = await LocatorTask.CreateAsync(new Uri("https://geocode.arcgis.com/arcgis/rest/services/World/GeocodeServer"));
                IReadOnlyList<GeocodeResult> geocodeResults = await geocodeTask.ReverseGeocodeAsync(coordinates.ToMapPoint());

                if (geocodeResults.Count > 0)
                {
                    return geocodeResults.First().Label;
                }
                return String.Empty;
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "Error geocoding coordinates in EsriGeocoder.GetRegion");
                return String.Empty;
            }
        }
    }
}
