/*
 * Two fragments for browsing gear. FeaturedGearCarouselItemFragment inflates one carousel page,
 * binds its cached image view to the item's ProductImage and runs the item's PurchaseCommand when
 * the page is tapped. BrowseGearFragment is shown in the main content frame and added to the back
 * stack. Its OnCreateView finds the views and connects an AlphaIndexedRecyclerView to a
 * BrowseGearRecyclerAdapter. SetupModelBindings then binds those same fields, so it depends on
 * OnCreateView having run first. The view model's IsFilterApplied flows back into the fragment's
 * own property, whose setter restyles the filter button.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using LorveNex.Droid.UI.Adapter.Gear;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Presenters.Attributes;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear.Browse;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.Views.Fragments.Gear.Browse
{
    public class FeaturedGearCarouselItemFragment : MvvmCross.Platforms.Android.Views.Fragments.MvxFragment<PelraRio.Common.ViewModels.Gear.FeaturedGearItemViewModel>
    {
        private FFImageLoading.Cross.MvxCachedImageView _productImageView;

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.product_gear_image_carousel_item, container, false);

            _productImageView = view.FindViewById<FFImageLoading.Cross.MvxCachedImageView>(Resource.Id.gear_image_item_imageview);
            _productImageView.DownsampleHeight = _productImageView.Height;

            // The binding set is local and applied at once, so ImagePath follows ProductImage from
            // the moment the view exists, including later changes.
            var set = this.CreateBindingSet<FeaturedGearCarouselItemFragment, PelraRio.Common.ViewModels.Gear.FeaturedGearItemViewModel>();
            set.Bind(_productImageView).For(v => v.ImagePath)
               .To(vm => vm.ProductImage);

            set.Apply();

            // A tap anywhere on the page triggers the purchase. The null checks make a tap before
            // a view model or command is set do nothing. The view model itself is passed as the
            // command parameter.
            view.Click += (sender, e) =>
            {
                if (this.ViewModel?.PurchaseCommand != null)
                    this.ViewModel.PurchaseCommand.Execute(this.ViewModel);
            };

            return view;
        }
    }
    
    /// <summary>
    /// Hosted in MainViewModel's content_frame, added to the back stack, with an inclusive
    /// pop-back-stack flag.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), 
        Resource.Id.content_frame, 
        true, 
        popBackStackImmediateFlag: MvxPopBackStack.Inclusive)]
    public class BrowseGearFragment : FragmentBase<BrowseGearViewModel>
    {
        private TextView _backTextView;
        private TextView _titleTextView;
        private TextView _filterTextView;
        private AlphaIndexedRecyclerView _recyclerView;
        private BrowseGearRecyclerAdapter _dataAdapter;
        /// <summary>
        /// Backing value for IsFilterApplied; it is read back only by that property's getter.
        /// </summary>
        private bool _isFilterApplied;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_gear_browse, container, false);

            _backTextView = view.FindViewById<TextView>(Resource.Id.browse_gear_back_textview);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.browse_gear_title);
            _filterTextView = view.FindViewById<TextView>(Resource.Id.browse_gear_filter_textview);
            _recyclerView = view.FindViewById<AlphaIndexedRecyclerView>(Resource.Id.browse_gear_recyclerview);

            _backTextView.Typeface = FontAwesome;
            _filterTextView.Typeface = FontAwesome;

            // The explicit cast throws InvalidCastException if the fragment's binding context is
            // not an Android binding context.
            _dataAdapter = new BrowseGearRecyclerAdapter((IMvxAndroidBindingContext)this.BindingContext, this.Context);

            // A vertical list that is not reversed.
            _recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false));
            _recyclerView.Adapter = _dataAdapter;

            var itemDecoration = new AlphaIndexedItemDecoration(this.Context);
            _recyclerView.AddItemDecoration(itemDecoration);

            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // Clicks are bound by the "Click" event name, so each tap on the back text runs
            // CloseCommand.
            this.BindingSet.Bind(_backTextView).For("Click").To(vm => vm.CloseCommand);

            this.BindingSet.Bind(_titleTextView).To(vm => vm.Title);

            this.BindingSet.Bind(_filterTextView).For("Click").To(vm => vm.FilterBrandsCommand);

            // Rows come from AllManufacturers, and a tapped row runs ManufacturerSelectedCommand.
            this.BindingSet.Bind(_dataAdapter).For(v => v.ItemsSource).To(vm => vm.AllManufacturers);
            this.BindingSet.Bind(_dataAdapter).For(v => v.ItemClick).To(vm => vm.ManufacturerSelectedCommand);
            // Binding the fragment itself sends every change of the view model flag through the
            // IsFilterApplied setter below.
            this.BindingSet.Bind(this).For(v => v.IsFilterApplied).To(vm => vm.IsFilterApplied);

            // The adapter's header visibility follows ShowFeaturedBrands.
            this.BindingSet.Bind(_dataAdapter).For(v => v.ShouldShowHeader).To(vm => vm.ShowFeaturedBrands);

            return true;
        }

        /// <summary>
        /// True gives the filter button the solid primary cornered drawable. False sets Background
        /// to null, which removes any background, including one from the layout.
        /// </summary>
        private void FilterIsAppliedChanged(bool filterIsApplied)
        {
            _filterTextView.Background = filterIsApplied ? ResourcesCompat.GetDrawable(Resources, Resource.Drawable.ZaldevanCorneredTextviewSolidPrimary, null) : null;
        }

        public bool IsFilterApplied
        {
            get => _isFilterApplied;
            // Runs on every set, even when the value is unchanged, so the drawable is fetched and
            // reassigned each time.
            set
            {
                _isFilterApplied = value;
                FilterIsAppliedChanged(value);
            }
        }
    }

}
