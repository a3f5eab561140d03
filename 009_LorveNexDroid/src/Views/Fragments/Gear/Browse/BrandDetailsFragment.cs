/*
 * Shows one brand's products on a screen with a colored toolbar holding back, title and filter
 * controls, a header image, a product list and an empty-state panel. OnCreateView builds the views
 * and the product adapter, and SetupModelBindings then links them to BrandDetailsViewModel. Two
 * bindings target this fragment's own IsFilterApplied and BrandColor properties. The setters of
 * those properties restyle the filter button and the toolbar, so the views must already exist when
 * the view model pushes values.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear.Browse;
using FFImageLoading.Cross;
using LorveNex.Droid.UI.Adapter.Gear;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AColor = Android.Graphics.Color;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace LorveNex.Droid.Views.Fragments.Gear.Browse
{
    /// <summary>
    /// Placed in MainFragmentContainer of the activity hosting MainViewModel; the true argument
    /// adds the transaction to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.MainFragmentContainer, true)]
    public class BrandDetailsFragment : FragmentBase<BrandDetailsViewModel>
    {
        Toolbar _toolbar;
        TextView _backTextView;
        TextView _titleTextView;
        TextView _filterTextView;
        MvxCachedImageView _headerImageView;
        RelativeLayout _recyclerContainer;
        MvxRecyclerView _productRecyclerView;
        BrandProductsRecyclerAdapter _productAdapter;

        EmptyStateView _emptyState;

        bool _isFilterApplied;
        AColor _brandColor;

        #region setup

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is ignored; the view returned below is inflated here through the
            // binding inflater.
            base.OnCreateView(inflater, container, savedInstanceState);

            // empty state
            _emptyState = new EmptyStateView(Context)
            {
                Clickable = false
            };

            _emptyState.SetImage(Resource.Drawable.noTripsImg);
            _emptyState.SetTitle("No gear!");
            _emptyState.SetFlavorText("We don't have gear for the applied filter for this brand.");
            _emptyState.SetGravity(GravityFlags.Top);

            var view = this.BindingInflate(Resource.Layout.BrandDetailsLayout_FormsToolbar, container, false);

            _toolbar = view.FindViewById<Toolbar>(Resource.Id.FormsToolbar);
            _backTextView = view.FindViewById<TextView>(Resource.Id.CellBrandFilterBack);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.CellBrandFilterText);
            _filterTextView = view.FindViewById<TextView>(Resource.Id.CellBrandFilterFilter);
            _headerImageView = view.FindViewById<MvxCachedImageView>(Resource.Id.GearDetailsBrandImage);
            _recyclerContainer = view.FindViewById<RelativeLayout>(Resource.Id.BrandProductsContainer);
            _productRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.BrandProductRecyclerView);

            // Limits the decoded header image to the container's current width, so larger bitmaps
            // are not decoded for display.
            _headerImageView.DownsampleWidth = container.Width;

            // set typefaces
            _backTextView.Typeface = FontAwesome;
            _filterTextView.Typeface = FontAwesome;

            // Kept in a field because SetupModelBindings binds its Items to the view model's
            // product groups.
            _productAdapter = new BrandProductsRecyclerAdapter(BindingContext as IMvxAndroidBindingContext);
            _productRecyclerView.Adapter = _productAdapter;

            // bind empty state
            _recyclerContainer.AddView(_emptyState);

            return view;
        }

        #endregion

        #region bindings

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_backTextView).For("Click").To(vm => vm.CloseCommand);

            BindingSet.Bind(_titleTextView).To(vm => vm.Title);

            BindingSet.Bind(_filterTextView).For("Click").To(vm => vm.FilterBrandsCommand);

            // The fragment itself is the binding target here; the setters in the properties region
            // forward each new value to the views.
            BindingSet.Bind(this)
                .For(v => v.IsFilterApplied)
                .To(vm => vm.IsFilterApplied);

            BindingSet.Bind(_headerImageView)
                .For(v => v.ImagePath)
                .To(vm => vm.ImagePath);

            BindingSet.Bind(_productAdapter)
                .For(v => v.Items)
                .To(vm => vm.ProductItemGroupViewModels);

            // The NativeColor converter turns the view model's color into the Android color type
            // that BrandColor takes.
            BindingSet.Bind(this)
                .For(v => v.BrandColor)
                .To(vm => vm.BrandColor)
                .WithConversion("NativeColor");

            // The Visibility converter maps the view model's boolean onto the view's visibility
            // state.
            BindingSet.Bind(_emptyState)
                      .For("Visibility")
                      .To(vm => vm.ShouldShowEmptyState)
                      .WithConversion("Visibility");

            BindingSet.Bind(_headerImageView).For("Visibility").To(vm => vm.ShouldShowHeader).WithConversion("Visibility");

            return true;
        }

        #endregion

        #region methods

        void FilterIsAppliedChanged(bool filterIsApplied)
        {
            // When a filter is applied the button gets the blue rounded drawable; otherwise its
            // background is removed entirely.
            _filterTextView.Background = filterIsApplied
                                            ? ResourcesCompat.GetDrawable(base.Resources, Resource.Drawable.blue_rounded_button, null)
                                            : null;
        }
        
        void BrandColorWasSet(AColor color)
        {
            // check for light color to determine whether to use white or black fonts
            var avg = (color.R * 0.299) + (color.G * 0.587) + (color.B * 0.114);
            // The weights are the Rec. 601 luma coefficients, giving a value from 0 to 255. For
            // example, yellow (255,255,0) gives 76.2+149.7+0=225.9, which is above 180, so the
            // text is black, while navy (0,0,128) gives 14.6, so the text is white. A value of
            // exactly 180 also gives white.
            var fontColor = (avg) > 180 ? AColor.Black : AColor.White;

            _titleTextView.SetTextColor(fontColor);
            _backTextView.SetTextColor(fontColor);
            _filterTextView.SetTextColor(fontColor);
            // The toolbar takes the raw brand color, and the text colors chosen above contrast
            // with it.
            _toolbar.SetBackgroundColor(color);
        }
        #endregion

        #region properties

        public bool IsFilterApplied
        {
            get => _isFilterApplied;
            set
            {
                _isFilterApplied = value;
                // Runs on every set, even when the value is unchanged, so the background drawable
                // is reloaded each time.
                FilterIsAppliedChanged(value);
            }
        }

        public AColor BrandColor
        {
            get => _brandColor;
            set
            {
                _brandColor = value;
                // The property setter restyles the views on every binding update.
                BrandColorWasSet(value);
            }
        }

        #endregion
    }

}
