using PelraRio.Common.Attributes;
using PelraRio.Common.Models.Mapping;

namespace PelraRio.Common.Models.Enums
{
    /// <summary>
    /// Identifies the names which are used in code and mapped to configuration
    ///
    /// DO NOT DELETE VALUES AFTER THIS HAS SHIPPED!!!!
    ///
    /// If this value gets mapped to the trip points already in the DB and a user who has trips containing points with a Wx Radar value would break the app.
    /// </summary>
    public enum MapLayer
    {
        /// <summary>
        /// The first two layers are marked EsriIgnore and support all SDKs. Every later layer is
        /// Esri-only and needs a subscription.
        /// </summary>
        [EsriIgnore]
        [RequiredSubscription(MapSubscription.None)]
        [EnumDescription("Historical Waypoints")]
        [SupportedSdks(MapSdk.All)]
        Historical = 0,
        
        [EsriIgnore]
        [RequiredSubscription(MapSubscription.None)]
        [EnumDescription("Packs")]
        [SupportedSdks(MapSdk.All)]
        Packs = 1,
        
        /// <summary>
        /// Each number is explicit and must stay fixed, because the summary above says layer values
        /// are persisted with trip points. A new layer gets the next unused number.
        /// </summary>
        [EsriMapLayer(null, 20, "Precipitation Radar")]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("Live Weather Radar")]
        [SupportedSdks(MapSdk.Esri)]
        LiveWeatherRadar = 2,
        
        [EsriMapLayer(null, 28, "National Weather Service Wind Forecast")]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("Wind Map")]
        [SupportedSdks(MapSdk.Esri)]
        Wind = 3,
        
        [EsriMapLayer(null, 35, "Great Lakes Bathymetry")]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("Great Lakes Bathymetry")]
        [SupportedSdks(MapSdk.Esri)]
        GreatLakesBathymetry = 4,
        
        [EsriMapLayer(null, 42, "USA Bathymetric Contours")]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("Coastal Contours")]
        [SupportedSdks(MapSdk.Esri)]
        CoastalContours = 5,
        
        [EsriMapLayer(null, 49, "World Ocean Base")]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("Ocean Bathymetry")]
        [SupportedSdks(MapSdk.Esri)]
        OceanBathymetry = 6,
        
        /// <summary>
        /// This is the only layer that shows a legend, and it uses the sole MapLayerLegendType.
        /// </summary>
        [EsriMapLayer(null, 62, "National Water Model Maximum Flow (10 Day Forecast)", ShowLegend = true, LegendType = MapLayerLegendType.ColorGradient)]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("10 Day Streamflow")]
        [SupportedSdks(MapSdk.Esri)]
        SevenDayStreamflow = 7,
        
        [EsriMapLayer(null, 81, "Eastern NOAA Stations")]
        [RequiredSubscription(MapSubscription.Any)]
        [EnumDescription("Eastern NOAA Stations")]
        [SupportedSdks(MapSdk.Esri)]
        TideStations = 8,
    }
}
