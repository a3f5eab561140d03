/*
 * Carries map-layer choices back from navigation: the enabled layers, the base map style, and
 * whether historical waypoints and packs show, all set once in the constructor.
 */
using System.Collections.Generic;
using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.Models.Navigation
{
    public class MapLayersNavigationResult
    {
        public List<MapLayer> EnabledMapLayers { get; private set; }
        public BaseMap SelectedMapStyle { get; private set; }
        public bool ViewHistoricalwaypoints { get; private set; }
        public bool ViewPacks { get; }

        public MapLayersNavigationResult(
            bool viewHistoricalwaypoints, 
            List<MapLayer> enabledMapLayers, 
            BaseMap selectedMapStyle, 
            bool viewPacks
        )
        {
            ViewHistoricalwaypoints = viewHistoricalwaypoints;
            // The caller's list is stored by reference, so any later changes the caller makes to
            // it show through here.
            EnabledMapLayers = enabledMapLayers;
            SelectedMapStyle = selectedMapStyle;
            ViewPacks = viewPacks;
        }
    }
}
