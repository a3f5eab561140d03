using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the MapLayers View
    /// </summary>
    public class MapLayersBundle
    {
        /// <summary>
        /// Refer to <see cref="MapLayer"/>
        /// </summary>
        public List<MapLayer> SelectedMapLayers { get; private set; }
        /// <summary>
        /// Refer to <see cref="BaseMap"/>
        /// </summary>
        public BaseMap SelectedMapStyle { get; private set; }

        public MapLayersBundle(BaseMap selectedMapStyle, IEnumerable<MapLayer> selectedMapLayers)
        {
            SelectedMapStyle = selectedMapStyle;
            // Copied with ToList, so later changes to the source collection do not reach this
            // bundle, and a null argument throws.
            SelectedMapLayers = selectedMapLayers.ToList();
        }
    }
}
