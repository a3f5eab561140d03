/*
 * Legend description for a map layer: its id, display name and legend type, plus optional renderer
 * data.
 */
using PelraRio.Common.Models.Enums;
using Esri.ArcGISRuntime.Symbology;

namespace PelraRio.Common.Models.Mapping.Tools
{
    public class LegendForLayer
    {
        public string LayerId { get; private set; }

        public string LegendName { get; private set; }

        public UniqueValueRenderer LegendData { get; private set; }

        /// <summary>
        /// Delegates to the three-argument constructor first, then attaches the renderer.
        /// </summary>
        public LegendForLayer(string layerId, string legendName, UniqueValueRenderer legendData, MapLayerLegendType legendType)
        : this(layerId, legendName, legendType)
        {
            LegendData = legendData;
        }

        public MapLayerLegendType LegendType { get; private set; }

        /// <summary>
        /// LegendData stays null when this constructor is used.
        /// </summary>
        public LegendForLayer(string layerId, string legendName, MapLayerLegendType legendType)
        {
            LayerId = layerId;
            LegendName = legendName;
            LegendType = legendType;
        }
    }
}
