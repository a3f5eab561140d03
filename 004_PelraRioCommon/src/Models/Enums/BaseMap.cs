/*
 * Base map choices. Each carries an image name, the map subscription it requires and the map SDKs
 * that can show it, and some add a display description or an Esri layer reference. Satellite and
 * Topographic need no subscription and are listed for both Esri and Google. Every other value is
 * Esri-only, and values 3 to 6 require MapSubscription.Any.
 */
using PelraRio.Common.Attributes;
using PelraRio.Common.Models.Mapping;

namespace PelraRio.Common.Models.Enums
{
    public enum BaseMap
    {
        [Image("basemap_satellite")]
        [RequiredSubscription(MapSubscription.None)]
        [SupportedSdks(MapSdk.Esri, MapSdk.Google)]
        Satellite = 0,

        /// <summary>
        /// This value needs no subscription, but unlike plain Satellite it is listed for Esri only.
        /// </summary>
        [Image("basemap_satellite_w_labels")]
        [RequiredSubscription(MapSubscription.None)]
        [EnumDescription("Satellite with Labels")]
        [SupportedSdks(MapSdk.Esri)]
        SatelliteWithLabels = 1,

        [Image("basemap_topographic")]
        [RequiredSubscription(MapSubscription.None)]
        [SupportedSdks(MapSdk.Esri, MapSdk.Google)]
        Topographic = 2,

        /// <summary>
        /// Only USGS, NOAA and PaperContour carry an EsriMapLayer attribute. The other base maps
        /// have image, subscription and SDK data alone.
        /// </summary>
        [Image("basemap_usgs")]
        [EsriMapLayer(null, 27, "USGS Topo Maps (Map Service)")]
        [RequiredSubscription(MapSubscription.Any)]
        [SupportedSdks(MapSdk.Esri)]
        USGS = 3,

        [Image("basemap_noaa")]
        [RequiredSubscription(MapSubscription.Any)]
        [EsriMapLayer(null, 34, "NOAA Chart Display Map Service")]
        [EnumDescription("NOAA Nautical Charts")]
        [SupportedSdks(MapSdk.Esri)]
        NOAA = 4,

        [Image("basemap_ocean_w_labels")]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("Ocean with Labels")]
        [SupportedSdks(MapSdk.Esri)]
        OceanWithLabels = 5,

        [Image("basemap_paper_contours")]
        [EsriMapLayer(null, 48, "USGS Historical Topographic Maps")]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("USGS Historical")]
        [SupportedSdks(MapSdk.Esri)]
        PaperContour = 6,
    }
}
