/*
 * Shows a bottom sheet for picking map styles, with a horizontal list of base maps and a vertical
 * list of map layers. OnCreateView inflates the layout, gives each list its layout manager and
 * fills the fields. SetupModelBindings then binds those fields to the view model, so it relies on
 * OnCreateView having run first.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.FishMode;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Maps.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments
{
    [MvxDialogFragmentPresentation]
    public class MapStyleFragment : BottomSheetBase<MapLayersViewModel>
    {
        private MvxRecyclerView _baseMapsRecyclerView, _mapLayersRecyclerView;

        private AnglrRecyclerAdapter _baseMapsAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view returned by the base is discarded; the call only runs the base's setup
            // before this fragment inflates its own layout.
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_map_style, null);

            _baseMapsRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.baseMapsRecyclerview);
            _mapLayersRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.mapLayersRecyclerview);

            _baseMapsRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
            _mapLayersRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, LinearLayoutManager.Vertical, false));

            // Base maps use a custom adapter whose factory builds an EsriBaseMapViewHolder for
            // each row. That is why their item clicks and items are bound on the adapter rather
            // than on the list.
            _baseMapsAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, (v, c) => new EsriBaseMapViewHolder(v, c));

            _baseMapsRecyclerView.Adapter = _baseMapsAdapter;
            // Map layer rows keep the list's own adapter and use a selector that chooses the item
            // template for each layer.
            _mapLayersRecyclerView.ItemTemplateSelector = new TemplateSelectors.MapLayersTemplateSelector();

            return view;
        }

        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(_baseMapsAdapter).For(v => v.ItemClick).To(vm => vm.EsriBaseMapSelectedCommand);
            BindingSet.Bind(_baseMapsAdapter).For(v => v.ItemsSource).To(vm => vm.EsriBaseMapItems);
            BindingSet.Bind(_mapLayersRecyclerView).For(v => v.ItemsSource).To(vm => vm.MapLayersItems);
            BindingSet.Bind(_mapLayersRecyclerView).For(v => v.ItemClick).To(vm => vm.MapLayerSelectedCommand);

            return true;
        }
    }
}
