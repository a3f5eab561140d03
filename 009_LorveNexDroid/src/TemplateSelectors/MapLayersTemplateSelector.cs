using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using PelraRio.Common.ViewModels.FishMode.ListItems.MapLayers;

namespace LorveNex.Droid.TemplateSelectors
{
    /// <summary>
    /// A layer the user may use is a row with a toggle; one that needs a subscription the user
    /// lacks is a row leading on. The view type is the row's layout.
    /// </summary>
    public class MapLayersTemplateSelector : IMvxTemplateSelector
    {
        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject)
            => (forItemObject as MapFeatureItemViewModel)?.FeatureIsAvailable == false
                ? Resource.Layout.map_layer_navigation_item
                : Resource.Layout.map_layer_toggle_item;

        public int GetItemLayoutId(int fromViewType) => fromViewType;
    }
}
