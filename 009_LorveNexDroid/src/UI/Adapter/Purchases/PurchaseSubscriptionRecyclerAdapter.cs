/*
 * Lays out a purchase list as header, one row per bound subscription item, then footer. The
 * adapter adds two extra positions to the bound collection. It maps the first and last to
 * dedicated layouts and shifts every middle position back by one when reading the collection.
 * Header and footer rows take their data from the adapter's own data context, which must be a
 * PurchaseSubscriptionViewModel.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Common.ViewModels.Purchasing;
using PelraRio.Common.ViewModels.Purchasing.ListItems;
using LorveNex.Droid.UI.Adapter.Purchases.ViewHolders;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Purchases
{
    public class PurchaseSubscriptionRecyclerAdapter : MvxRecyclerAdapter
    {
        private readonly Context _context;
        private const int _headerPosition = 0;

        public PurchaseSubscriptionRecyclerAdapter(IMvxAndroidBindingContext bindingContext, Context context) : base(bindingContext)
        {
            _context = context;
        }

        /// <summary>
        /// Two rows beyond the bound items. With 3 subscriptions there are 5 rows: 0 is the header,
        /// 1–3 are items and 4 is the footer.
        /// </summary>
        public override int ItemCount => base.ItemCount + 2;

        /// <summary>
        /// The returned view types are layout resource ids, which lets OnCreateViewHolder inflate
        /// them directly.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (position == _headerPosition)
            {
                return Resource.Layout.PurchaseSubscriptionHeaderView;
            }
            else if (position == ItemCount - 1)
            {
                return Resource.Layout.PurchaseSubscriptionFooterView;
            }

            return base.GetItemViewType(position);
        }

        /// <summary>
        /// The header row gets the view model's HeaderText string and the footer gets the whole
        /// view model. A data context of another type makes the header lookup throw.
        /// </summary>
        public override object GetItem(int viewPosition)
        {
            if (viewPosition == _headerPosition)
                return (BindingContext.DataContext as PurchaseSubscriptionViewModel).HeaderText;

            if (viewPosition == ItemCount - 1)
                return (BindingContext.DataContext as PurchaseSubscriptionViewModel);

            // Undoes the header offset: row 1 reads collection index 0, and in the example above
            // row 3 reads index 2.
            return base.GetItem(viewPosition - 1);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context built from the parent's context, so its
            // DelayBind bindings attach to the row's own data.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            if (viewType == Resource.Layout.PurchaseSubscriptionHeaderView)
            {
                View viewHeader = bindingContext.BindingInflate(viewType, parent, false);

                return new PurchaseSubscriptionHeaderViewHolder(viewHeader, bindingContext);
            }
            if (viewType == Resource.Layout.PurchaseSubscriptionFooterView)
            {
                View viewHeader = bindingContext.BindingInflate(viewType, parent, false);

                return new PurchaseSubscriptionFooterViewHolder(viewHeader, bindingContext);
            }

            // Item rows also receive the adapter's context, which the item holder casts to an
            // Activity to load a font from assets.
            View view = InflateViewForHolder(parent, viewType, bindingContext);

            return new PurchaseSubscriptionItemViewHolder(view, bindingContext, _context);
        }
    }
}
