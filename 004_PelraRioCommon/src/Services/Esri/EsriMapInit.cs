/*
 * Bundles an ArcGIS Map with the starting latitude and longitude, which are stored in the
 * properties inherited from MapInit.
 */
using PelraRio.Common.Services.Mapping;
using Esri.ArcGISRuntime.Mapping;

namespace PelraRio.Common.Services.Esri
{
    public class EsriMapInit : MapInit
    {
        public Map Map { get; }

        public EsriMapInit(Map map, double initialLatitude, double initialLongitude)
        {
            Map = map;
            InitialLatitude = initialLatitude;
            InitialLongitude = initialLongitude;
        }
    }
}
