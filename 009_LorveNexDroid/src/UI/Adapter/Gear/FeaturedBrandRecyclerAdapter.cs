/*
 * Makes a horizontal or vertical list of featured brands snap in whole blocks: a block is as many
 * items as fit in the visible extent, multiplied by the grid span count. The snap helper measures
 * the first child once to set item size, block size and the largest fling, and turns fling
 * velocities into a target position that is block-aligned. The smooth scroller then asks the
 * helper how far the target is from alignment and animates over that distance with the cubic
 * ease-out interpolator. Right-to-left layouts flip both the alignment edge and the fling sign,
 * and an optional callback hears when a block is snapping or has snapped.
 */
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;
using AndroidX.Core.View;
using MvvmCross.DroidX.RecyclerView;
using Android.Animation;
using Java.Lang;
using static Android.Views.View;
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Views.Animations;

namespace LorveNex.Droid.UI.Adapter.Gear
{
    public class FeaturedBrandSnapInterpolator : Java.Lang.Object, IInterpolator
    {
        #region Overrides
        /// <summary>
        /// Cubic ease-out, (t − 1)³ + 1: t = 0 gives 0, t = 0.5 gives 0.875 and t = 1 gives 1, so
        /// most of the motion happens early.
        /// </summary>
        public float GetInterpolation(float input)
        {
            input -= 1.0f;
            return input * input * input + 1.0f;
        }
        #endregion
    }

    public class FeaturedBrandSmoothScroller : LinearSmoothScroller
    {
        #region Fields

        /// <summary>
        /// Divided by screen dots per inch in CalculateSpeedPerPixel, e.g. 400 dpi gives 0.25 ms per
        /// pixel.
        /// </summary>
        private const float MILLISECONDS_PER_INCH = 100f;

        private readonly FeaturedBrandSnapHelper _snapHelper;
        private readonly RecyclerView _recyclerView;
        private readonly FeaturedBrandSnapInterpolator _interpolator;

        #endregion

        #region Constructor

        public FeaturedBrandSmoothScroller(Context context, FeaturedBrandSnapHelper snapHelper, RecyclerView recyclerView, FeaturedBrandSnapInterpolator interpolator) : base(context)
        {
            _snapHelper = snapHelper;
            _recyclerView = recyclerView;
            _interpolator = interpolator;
        }

        #endregion

        #region Overrides

        protected override void OnTargetFound(View targetView, RecyclerView.State state, RecyclerView.SmoothScroller.Action action)
        {
            // Both axes take the snap helper's distance, which also fires the block callback.
            var snapDistances = _snapHelper.CalculateDistanceToFinalSnap(_recyclerView.GetLayoutManager(), targetView);
            var dx = snapDistances[0];
            var dy = snapDistances[1];
            // Duration comes from the larger of the two axis distances, and a zero time leaves the
            // action unchanged.
            var time = CalculateTimeForDeceleration(System.Math.Max(System.Math.Abs(dx), System.Math.Abs(dy)));
            if (time > 0)
            {
                action.Update(dx, dy, time, _interpolator);
            }
        }

        protected override float CalculateSpeedPerPixel(DisplayMetrics displayMetrics) => MILLISECONDS_PER_INCH / (float)displayMetrics.DensityDpi;

        #endregion
    }

    /// <summary>
    /// Must be attached to an MvxRecyclerView whose layout manager is a LinearLayoutManager or a
    /// subclass such as GridLayoutManager, because several methods cast to those types.
    /// </summary>
    public class FeaturedBrandSnapHelper : SnapHelper
    {
        #region Fields

        /// <summary>
        /// Value returned when no target position can be worked out.
        /// </summary>
        private const int NoPosition = -1;

        private MvxRecyclerView _recyclerView;
        private int _blockSize;
        private int _maxPositionsToMove;
        private int _itemDimension;
        private int _maxFlingBlocks;
        private ISnapBlockCallback _snapBlockCallback;
        private Scroller _scroller;
        private OrientationHelper _orientationHelper;
        private LayoutDirectionHelper _layoutDirectionHelper;
        /// <summary>
        /// Last first-visible position seen, used to tell whether the list has moved forward or
        /// back since the previous snap.
        /// </summary>
        private int _priorFirstPosition = -1;

        #endregion

        #region Constructor

        public FeaturedBrandSnapHelper(int maxFlingBlocks) : base()
        {
            _maxFlingBlocks = maxFlingBlocks;
        }

        #endregion

        #region Overrides

        public override void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (recyclerView != null)
            {
                // The cast throws if the view is not an MvxRecyclerView.
                _recyclerView = (MvxRecyclerView)recyclerView;
                var layoutManager = _recyclerView.GetLayoutManager();
                if (layoutManager.CanScrollHorizontally())
                {
                    _orientationHelper = OrientationHelper.CreateHorizontalHelper(layoutManager);
                    // Horizontal lists follow the view's own layout direction; vertical lists are
                    // always treated as left-to-right.
                    _layoutDirectionHelper = new LayoutDirectionHelper((LayoutDirection)ViewCompat.GetLayoutDirection(_recyclerView),
                    _orientationHelper, _recyclerView, _itemDimension, this, _blockSize, _maxPositionsToMove);
                }
                else if (layoutManager.CanScrollVertically())
                {
                    _orientationHelper = OrientationHelper.CreateVerticalHelper(layoutManager);
                    _layoutDirectionHelper = new LayoutDirectionHelper(LayoutDirection.Ltr,
                    _orientationHelper, _recyclerView, _itemDimension, this, _blockSize, _maxPositionsToMove);
                }
                // The scroller is used only to predict how far a fling would travel, with the
                // shared static interpolator.
                _scroller = new Scroller(_recyclerView.Context, _interpolator);
                // Runs after the direction helper is built, so item and block sizes are measured
                // only if a child is already laid out.
                InitializeItemDimensionIfNeeded(layoutManager);
            }
            // Also reached with null, so the base class can detach from the previous view.
            base.AttachToRecyclerView(recyclerView);
        }

        public override int[] CalculateDistanceToFinalSnap(RecyclerView.LayoutManager layoutManager, View targetView)
        {
            var snapDistances = new int[2];
            if (layoutManager.CanScrollHorizontally())
            {
                snapDistances[0] = _layoutDirectionHelper.GetScrollToAlignView(targetView);
            }
            if (layoutManager.CanScrollVertically())
            {
                snapDistances[1] = _layoutDirectionHelper.GetScrollToAlignView(targetView);
            }
            if (_snapBlockCallback != null)
            {
                // A zero distance means the block is already aligned, so OnBlockSnapped fires; any
                // other distance fires OnBlockSnap for the same position.
                if (snapDistances[0] == 0 && snapDistances[1] == 0)
                {
                    _snapBlockCallback.OnBlockSnapped(layoutManager.GetPosition(targetView));
                }
                else
                {
                    _snapBlockCallback.OnBlockSnap(layoutManager.GetPosition(targetView));
                }
            }
            return snapDistances;
        }

        public override int FindTargetSnapPosition(RecyclerView.LayoutManager layoutManager, int velocityX, int velocityY)
        {
            var linearLayoutManager = (LinearLayoutManager)layoutManager;
            InitializeItemDimensionIfNeeded(layoutManager);
            // Flinging from 0,0 with unbounded limits leaves FinalX or FinalY holding the distance
            // the fling would cover.
            _scroller.Fling(0, 0, velocityX, velocityY, Int32.MinValue, Int32.MaxValue, Int32.MinValue, Int32.MaxValue);
            // Horizontal velocity is checked first, and no velocity on either axis yields
            // NoPosition.
            if (velocityX != 0)
            {
                return _layoutDirectionHelper.GetPositionsToMove(linearLayoutManager, _scroller.FinalX, _itemDimension);
            }
            if (velocityY != 0)
            {
                return _layoutDirectionHelper.GetPositionsToMove(linearLayoutManager, _scroller.FinalY, _itemDimension);
            }
            return NoPosition;
        }

        public override View FindSnapView(RecyclerView.LayoutManager layoutManager)
        {
            int targetPos = CalculateTargetPosition((LinearLayoutManager)layoutManager);
            // A target that is not laid out gives null, so nothing snaps.
            return targetPos == NoPosition ? null : layoutManager.FindViewByPosition(targetPos);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Picks the block-aligned position that the list should rest on and records the first
        /// visible position for the next call.
        /// </summary>
        private int CalculateTargetPosition(LinearLayoutManager layoutManager)
        {
            int targetPos;
            var firstVisiblePos = layoutManager.FindFirstVisibleItemPosition();
            if (firstVisiblePos == NoPosition)
            {
                return NoPosition;
            }
            InitializeItemDimensionIfNeeded(layoutManager);
            // When the list is moving forward or has not moved, an aligned first fully visible
            // item is kept; otherwise it goes to the next block, so with a block of 3 and first
            // visible 4 the target is RoundDown(7) = 6.
            if (_priorFirstPosition <= firstVisiblePos)
            {
                var firstCompleteVisiblePos = layoutManager.FindFirstCompletelyVisibleItemPosition();
                // _blockSize must be non-zero here, because % by zero throws.
                if (firstCompleteVisiblePos != NoPosition && firstCompleteVisiblePos % _blockSize == 0)
                {
                    targetPos = firstCompleteVisiblePos;
                }
                else
                {
                    targetPos = RoundDownToBlockSize(firstVisiblePos + _blockSize);
                }
            }
            else
            {
                // When the list is moving back, it goes to the start of the current block, e.g. 4
                // becomes 3.
                targetPos = RoundDownToBlockSize(firstVisiblePos);
                var view = layoutManager.FindViewByPosition(targetPos);
                if (view == null)
                {
                    // If that item is off screen, there is no view to snap to, so the list
                    // smooth-scrolls there directly.
                    var retVal = _layoutDirectionHelper.CalculateDistanceToScroll(layoutManager, targetPos);
                    _recyclerView.SmoothScrollBy(retVal[0], retVal[1], _interpolator);
                }
            }
            _priorFirstPosition = firstVisiblePos;
            return targetPos;
        }

        /// <summary>
        /// Measures the first child once; while no child exists, every size stays 0 and a later
        /// call tries again.
        /// </summary>
        private void InitializeItemDimensionIfNeeded(RecyclerView.LayoutManager layoutManager)
        {
            if(_itemDimension != 0)
            {
                return;
            }
            View view;
            if((view = layoutManager.GetChildAt(0)) == null)
            {
                return;
            }
            if (layoutManager.CanScrollHorizontally())
            {
                _itemDimension = view.Width;
                // Integer division counts whole items only: width 1080, item 360 and span 2 give a
                // block of 2 × 3 = 6.
                _blockSize = GetSpanCount(layoutManager) * (_recyclerView.Width / _itemDimension);
            }
            else if (layoutManager.CanScrollVertically())
            {
                _itemDimension = view.Height;
                _blockSize = GetSpanCount(layoutManager) * (_recyclerView.Height / _itemDimension);
            }
            // With 2 fling blocks, that block of 6 lets one fling move at most 12 positions.
            _maxPositionsToMove = _blockSize * _maxFlingBlocks;
        }

        private int GetSpanCount(RecyclerView.LayoutManager layoutManager)
        {
            var gridLayoutManager = layoutManager as GridLayoutManager;
            return gridLayoutManager != null ? gridLayoutManager.SpanCount : 1;
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// C# % keeps the sign, so with a block of 3, 7 becomes 6 and −1 becomes 0.
        /// </summary>
        private int RoundDownToBlockSize(int trialPosition) => (trialPosition - trialPosition % _blockSize);

        /// <summary>
        /// Adding block − 1 before rounding down rounds up: with a block of 3, 4 becomes 6 and 3
        /// stays 3.
        /// </summary>
        private int RoundUpToBlockSize(int trialPosition) => RoundDownToBlockSize((trialPosition + _blockSize - (1)));

        #endregion

        protected override RecyclerView.SmoothScroller CreateScroller(RecyclerView.LayoutManager layoutManager)
        {
            // Without a scroll-vector provider, no smooth scroller is made and null is returned.
            if (!(layoutManager is RecyclerView.SmoothScroller.IScrollVectorProvider))
            {
                return null;
            }
            return new FeaturedBrandSmoothScroller(_recyclerView.Context, this, _recyclerView, _interpolator);
        }

        #region Helper Class

        /// <summary>
        /// Holds int copies of the block values taken when it is built. The distance and fling
        /// math reads the snap helper's current values, so it follows later changes.
        /// </summary>
        private class LayoutDirectionHelper
        {
            private readonly bool _isRTL;
            private readonly OrientationHelper _orientationHelper;
            private readonly RecyclerView _recyclerView;
            private readonly int _itemDimension;
            private readonly FeaturedBrandSnapHelper _snapHelper;
            private readonly int _blockSize;
            private readonly int _maxPositionsToMove;

            public LayoutDirectionHelper(LayoutDirection direction, OrientationHelper orientationHelper, RecyclerView recyclerView,
                int itemDimension, FeaturedBrandSnapHelper snapHelper, int blockSize, int maxPositionsToMove)
            {
                _isRTL = direction == LayoutDirection.Rtl;
                _orientationHelper = orientationHelper;
                _recyclerView = recyclerView;
                _itemDimension = itemDimension;
                _snapHelper = snapHelper;
                _blockSize = blockSize;
                _maxPositionsToMove = maxPositionsToMove;
            }

            public int GetScrollToAlignView(View targetView)
            {
                // Left-to-right returns the target's start edge, so scrolling by it brings that
                // edge to the start. Right-to-left returns end minus width, e.g. 900 − 1080 =
                // −180, which lines up the right edges.
                return _isRTL ? _orientationHelper.GetDecoratedEnd(targetView) - _recyclerView.Width : _orientationHelper.GetDecoratedStart(targetView);
            }

            /// <summary>
            /// Computes the scroll for a target at or before the first visible item by stepping
            /// back one item size per missing position; later targets give zero distance.
            /// </summary>
            public int[] CalculateDistanceToScroll(LinearLayoutManager layoutManager, int targetPos)
            {
                var retVal = new int[2];
                var firstVisiblePos = layoutManager.FindFirstVisibleItemPosition();
                if (layoutManager.CanScrollHorizontally())
                {
                    if (targetPos <= firstVisiblePos)
                    {
                        if (_isRTL)
                        {
                            var lastView = layoutManager.FindViewByPosition(layoutManager.FindLastVisibleItemPosition());
                            // In right-to-left, the distance starts at the end edge of the last
                            // visible view and grows by one item per position between the target
                            // and the first visible item.
                            retVal[0] = _orientationHelper.GetDecoratedEnd(lastView) + (firstVisiblePos - targetPos) * _snapHelper._itemDimension;
                        }
                        else
                        {
                            var firstView = layoutManager.FindViewByPosition(firstVisiblePos);
                            // Start at −100, two positions back and item size 360 gives −100 − 720
                            // = −820.
                            retVal[0] = _orientationHelper.GetDecoratedStart(firstView) - (firstVisiblePos - targetPos) * _snapHelper._itemDimension;
                        }
                    }
                }
                if (layoutManager.CanScrollVertically())
                {
                    if (targetPos <= firstVisiblePos)
                    {
                        var firstView = layoutManager.FindViewByPosition(firstVisiblePos);
                        retVal[1] = firstView.Top - (firstVisiblePos - targetPos) * _snapHelper._itemDimension;
                    }
                }
                return retVal;
            }


            public int GetPositionsToMove(LinearLayoutManager layoutManager, int scroll, int itemSize)
            {
                // The fling distance in pixels becomes a count of items, rounded up to a whole
                // block: 2000 px with 360 px items and a block of 6 gives 5, which becomes 6.
                // itemSize must be non-zero for the division.
                var positionsToMove = _snapHelper.RoundUpToBlockSize(System.Math.Abs(scroll) / itemSize);
                if (positionsToMove < _snapHelper._blockSize)
                {
                    // Make sure it scrolls by a minimum number of views
                    positionsToMove = _snapHelper._blockSize;
                }
                else if (positionsToMove > _snapHelper._maxPositionsToMove)
                {
                    //Cap the maximum number of views it can scroll by
                    positionsToMove = _snapHelper._maxPositionsToMove;
                }
                // The sign follows the fling direction and is flipped again for right-to-left.
                if (scroll < 0)
                {
                    positionsToMove *= -1;
                }
                if (_isRTL)
                {
                    positionsToMove *= -1;
                }
                if (IsDirectionToBottom(scroll < 0))
                {
                    // Forward flings count from the block holding the first visible item: first
                    // visible 7, block 6 and a move of 6 give 6 + 6 = 12. Backward flings count
                    // from the last visible item instead.
                    return _snapHelper.RoundDownToBlockSize(layoutManager.FindFirstVisibleItemPosition()) + positionsToMove;
                }
                return _snapHelper.RoundDownToBlockSize(layoutManager.FindLastVisibleItemPosition()) + positionsToMove;
            }

            private bool IsDirectionToBottom(bool velocityNegative)
            {
                // A positive scroll is forward in left-to-right, and a negative one is forward in
                // right-to-left.
                return _isRTL ? velocityNegative : !velocityNegative;
            }
        }
        #endregion

        #region Static/Const

        /// <summary>
        /// Static, so every snap helper and scroller shares one interpolator instance.
        /// </summary>
        private static FeaturedBrandSnapInterpolator _interpolator = new FeaturedBrandSnapInterpolator();

        #endregion

        /// <summary>
        /// Sets the callback that CalculateDistanceToFinalSnap notifies; null turns the
        /// notifications off.
        /// </summary>
        public void sStSnapBlockCallback(ISnapBlockCallback callback)
        {
            _snapBlockCallback = callback;
        }
    }
}
