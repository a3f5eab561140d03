/*
 * Gives each featured-brand item a fixed size of a third of the list's width and half its height,
 * so three columns by two rows fit on screen. Both sizes are cached the first time the parent has
 * a non-zero size.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.Extensions;
using LorveNex.Droid.UI.Adapter.Gear;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;

namespace LorveNex.Droid.UI.Adapter.Gear
{
    public class FeaturedBrandsRecyclerAdapter : AnglrRecyclerAdapter
    {
        #region Fields

        /// <summary>
        /// Static, so the first sizes measured are shared by every instance of this adapter and are
        /// not updated when a parent's size changes.
        /// </summary>
        private static int _cachedHeight, _cachedWidth;

        #endregion

        #region Constructor

        public FeaturedBrandsRecyclerAdapter(IMvxAndroidBindingContext bindingContext, Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> createViewHolderFunc) : base(bindingContext, createViewHolderFunc)
        {
        }

        #endregion

        #region Overrides

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            var viewCreated = base.InflateViewForHolder(parent, viewType, bindingContext);

            var layoutParameters = viewCreated.LayoutParameters;

            // Until the parent has been measured, the cache stays 0 and items are given 0 for that
            // side; a 1080 × 600 parent yields 360 × 300.
            if (_cachedWidth == 0 && parent.Width > 0) _cachedWidth = parent.Width / 3;
            if (_cachedHeight == 0 && parent.Height > 0) _cachedHeight = parent.Height / 2;

            layoutParameters.Height = _cachedHeight;
            layoutParameters.Width = _cachedWidth;
            viewCreated.LayoutParameters = layoutParameters;

            return viewCreated;
        }

        #endregion
    }
}
