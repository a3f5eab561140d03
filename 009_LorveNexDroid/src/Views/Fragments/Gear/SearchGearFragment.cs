/*
 * Shows a gear search screen: a search bar whose text feeds the view model, above a two-column
 * grid of results. OnCreateView sets up the grid with a MixedGridRecyclerAdapter and a span size
 * lookup built on that same adapter. SetupModelBindings then binds the title, close button, search
 * text and results, using the fields OnCreateView assigned.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using tk.supernovaic.MaterialSearchBar;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    [MvxFragmentPresentation(typeof(MainViewModel), 
        Resource.Id.content_frame, 
        true, 
        popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
    public class SearchGearFragment : FragmentBase<SearchGearViewModel>
    {
        private TextView _closeTextView;
        private TextView _titleTextView;
        private MaterialSearchBar _searchBar;
        private MvxRecyclerView _recyclerView;
        private MixedGridRecyclerAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_gear_search, container, false);

            _closeTextView = view.FindViewById<TextView>(Resource.Id.gear_search_close);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.gear_search_title);
            _searchBar = view.FindViewById<MaterialSearchBar>(Resource.Id.gear_search_searchbar);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.gear_search_recyclerview);

            // Row layout for each result, set on the recycler view before the adapter is attached.
            _recyclerView.ItemTemplateId = Resource.Layout.mixed_grid_item_child;

            _adapter = new MixedGridRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, (v, c) => new MixedGridItemViewHolder(v, c));
            _recyclerView.Adapter = _adapter;

            // The grid has 2 spans. The lookup is given the adapter, so it can choose per position
            // whether an item takes 1 span (half width) or 2 (full width).
            var layout = new ZaldevanGridLayoutManager(this.Context, 2);
            layout.SetSpanSizeLookup(new MixedGridLayoutSpanSizeLookup(_adapter));

            _recyclerView.SetLayoutManager(layout);

            _closeTextView.Typeface = FontAwesome;
            // A maximum suggestion count of 0 keeps the bar from listing suggestions, and its nav
            // button is turned off.
            _searchBar.SetMaxSuggestionCount(0);
            _searchBar.SetNavButtonEnabled(false);

            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            this.BindingSet.Bind(_closeTextView).For("Click").To(vm => vm.CloseCommand);

            this.BindingSet.Bind(_titleTextView).To(vm => vm.Title);

            // Binding the bar's inner EditText uses its default Text binding, so typed text
            // reaches SearchText.
            this.BindingSet.Bind(_searchBar.SearchEdit).To(vm => vm.SearchText);

            this.BindingSet.Bind(_adapter).For(v => v.ItemsSource).To(vm => vm.SearchResults);
            // Tapping a result runs SearchItemSelectedCommand.
            this.BindingSet.Bind(_adapter).For(v => v.ItemClick).To(vm => vm.SearchItemSelectedCommand);

            return true;
        }
    }
    }
