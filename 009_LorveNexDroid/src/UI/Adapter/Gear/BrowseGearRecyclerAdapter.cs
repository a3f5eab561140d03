/*
 * Feeds a brand list to an MvvmCross recycler view, with an optional header row at position 0 that
 * is bound to the screen's BrowseGearViewModel. When ShouldShowHeader is true, the count gains one
 * row and every data position is shifted down by one before reaching the base adapter. It also
 * builds the letter-to-index map that the alphabet side index uses to jump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.Extensions;
using PelraRio.Common.ViewModels.Gear.Browse;
using PelraRio.Domain.Gear;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Gear
{
    public class BrowseGearRecyclerAdapter : MvxRecyclerAdapter, IAlphaIndexedAdapter
    {
        #region Public Properties

        /// <summary>
        /// One extra row is counted for the header only while it is shown.
        /// </summary>
        public override int ItemCount => base.ItemCount + (ShouldShowHeader ? 1 : 0);

        private IEnumerable<Brand> ManufacturerItems => ItemsSource?.Cast<Brand>();

        #endregion

        #region Private Fields

        private readonly Context _context;
        private const int _headerPosition = 0;
        private bool _shouldShowHeader;

        #endregion

        #region Public Overrides

        /// <summary>
        /// Layout resource ids double as view types, so OnCreateViewHolder can switch on them
        /// directly.
        /// </summary>
        public override int GetItemViewType(int position) => position == _headerPosition && ShouldShowHeader ? Resource.Layout.item_gear_browse_header : Resource.Layout.item_gear_browse_visible;

        /// <summary>
        /// With the header shown, view position 3 maps to source item 2; position 0 returns the
        /// binding context's view model instead of a brand.
        /// </summary>
        public override object GetItem(int viewPosition) => viewPosition == _headerPosition && ShouldShowHeader ? BindingContext.DataContext as BrowseGearViewModel : base.GetItem(viewPosition - (ShouldShowHeader ? 1 : 0));

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context built on the parent's context and the
            // shared inflater holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder, null);

            switch (viewType)
            {
                case Resource.Layout.item_gear_browse_header:

                    var headerView = bindingContext.BindingInflate(viewType, parent, false);
                    return new BrowseGearHeaderViewHolder(headerView, bindingContext, _context);

                default:

                    var dataView = InflateViewForHolder(parent, viewType, bindingContext);
                    return new BrowseGearBrandItemViewHolder(dataView, bindingContext);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Maps the upper-cased first letter of each brand name to an index, keeping one entry per
        /// letter through DistinctBy. The indices count from the first item in ItemsSource and are
        /// not shifted for the header row.
        /// </summary>
        public Dictionary<string, int> GetMapIndex() => ManufacturerItems?.Select((manufacturer, indexer) => new { Alpha = manufacturer.Name?.First().ToString().ToUpper(), Index = indexer })
                                                                          ?.DistinctBy(c => c.Alpha)
                                                                          ?.ToDictionary(c => c.Alpha, c => c.Index);

        public bool ShouldShowHeader
        {
            get => _shouldShowHeader;
            set
            {
                _shouldShowHeader = value;
                // Counts and positions change with the header, so the whole list is rebound.
                NotifyDataSetChanged();
            }
        }

        #endregion

        #region Constructor

        public BrowseGearRecyclerAdapter(IMvxAndroidBindingContext bindingContext, Context context) : base(bindingContext)
        {
            _context = context;
        }

        #endregion
    }
}
