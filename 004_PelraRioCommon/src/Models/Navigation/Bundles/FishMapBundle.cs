namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the FishMapBundle View
    /// </summary>
    public class FishMapBundle
    {
        /// <summary>
        /// If true, show the FishMapLayers view
        /// </summary>
        public bool ShowMapLayers { get; private set; }

        /// <summary>
        /// Only controls whether the layers view opens together with the map.
        /// </summary>
        public FishMapBundle(bool showMapLayers)
        {
            this.ShowMapLayers = showMapLayers;
        }
    }
}
