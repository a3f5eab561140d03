/*
 * A selectable map overlay option tied to one MapLayer value. Availability comes from the base
 * class.
 */
using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.ViewModels.FishMode.ListItems.MapLayers
{
    public class MapLayersItemViewModel : MapFeatureItemViewModel
    {
        public MapLayer MapLayer { get; private set; }


        public MapLayersItemViewModel(bool isSelected, bool requiresSubscription, bool userIsSubscribed, string name, MapLayer mapLayer) : base(isSelected, requiresSubscription, userIsSubscribed, name)
        {
            MapLayer = mapLayer;
        }
    }
}
