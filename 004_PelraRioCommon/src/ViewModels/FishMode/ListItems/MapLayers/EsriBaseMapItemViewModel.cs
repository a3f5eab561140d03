/*
 * A base-map choice carrying its map style and preview image name. Selection and availability come
 * from MapFeatureItemViewModel.
 */
using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.ViewModels.FishMode.ListItems.MapLayers
{
    public class EsriBaseMapItemViewModel : MapFeatureItemViewModel
    {
        /// <summary>
        /// Unlike ImageFileName, the style can be reassigned from outside.
        /// </summary>
        public BaseMap MapStyle { get; set; }

        public string ImageFileName { get; private set; }


        public EsriBaseMapItemViewModel(bool isSelected, bool requiresSubscription, bool userIsSubscribed, string name, string imageFileName, BaseMap mapStyle) : base(isSelected, requiresSubscription, userIsSubscribed, name)
        {
            MapStyle = mapStyle;
            ImageFileName = imageFileName;
        }
    }
}
